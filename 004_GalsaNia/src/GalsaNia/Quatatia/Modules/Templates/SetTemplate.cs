/*
 * Generic callback receiving a result of type T and a flag saying whether it came from cache.
 */
namespace GalsaNia.Quatatia.Modules.Templates
{
    public delegate void SetTemplate<T>(T result, bool loadedFromCache);
}
