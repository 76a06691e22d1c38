/*
 * Type-keyed extension data lookup, with a separate presence check for each type.
 */
namespace GalsaNia.Quatatia.ValueObjects.ExtensionData
{
    public interface IExtensionDataProvider
    {
        bool HasExtensionData<T>();

        T GetExtensionData<T>();        
    }
}
