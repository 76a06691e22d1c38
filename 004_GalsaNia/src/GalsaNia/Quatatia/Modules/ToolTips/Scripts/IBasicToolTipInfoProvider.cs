/*
 * Read-only tooltip data: a title, a description, an error message, a price and an integer energy
 * value.
 */
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.ToolTips.Scripts
{
    public interface IBasicToolTipInfoProvider
    {
        string Title { get; }
        string Description { get; }
        string ErrorMessage { get; }
        IBasePrice Price { get; }
        int Energy { get; }
    }
}
