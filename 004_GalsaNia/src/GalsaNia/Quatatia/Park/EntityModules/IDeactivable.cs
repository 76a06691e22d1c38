/*
 * Object with a settable Enabled flag.
 */
namespace GalsaNia.Quatatia.Park.EntityModules
{
    public interface IDeactivable
    {
        bool Enabled { get; set; }
    }
}
