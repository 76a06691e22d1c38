/*
 * Validation states from none through success, valued 0 to 4.
 */
namespace GalsaNia.Quatatia.Modules.Validation
{
    public enum ValidationState
    {
        none,
        waiting,
        testing,
        error,
        success
    }
}
