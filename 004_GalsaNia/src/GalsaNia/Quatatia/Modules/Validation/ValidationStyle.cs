/*
 * Three validation styles; normal is 0.
 */
namespace GalsaNia.Quatatia.Modules.Validation
{
    public enum ValidationStyle { normal, error, success }
}
