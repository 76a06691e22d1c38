namespace GalsaNia.Quatatia.ValueObjects.ExtensionData
{
    /// <summary>
    /// Marks an object that can be attached to an extension data provider; a provider holds at
    /// most one per concrete type.
    /// </summary>
    public interface IExtensionData
    {
    }
}
