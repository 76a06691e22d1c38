namespace GalsaNia.Core.DataBinding
{
    /// <summary>
    /// Marks an object as the view model of a screen or widget; it adds no members.
    /// </summary>
    public interface IViewModel
    {
    }
}
