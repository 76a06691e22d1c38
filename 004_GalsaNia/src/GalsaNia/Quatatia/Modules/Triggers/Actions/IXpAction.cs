/*
 * Settable integer amount.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    public interface IXpAction
    {
        int Amount { get; set; }
    }
}
