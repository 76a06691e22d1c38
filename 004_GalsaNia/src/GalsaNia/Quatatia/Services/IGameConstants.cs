/*
 * Looks up float constants by string key, with HasNumber checking whether a key exists.
 */
namespace GalsaNia.Quatatia.Services
{
    public interface IGameConstants
    {
        float GetNumber(string key);

        bool HasNumber(string key);
    }
}
