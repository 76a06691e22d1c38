/*
 * Declares one method, GetInfo, through which a provider returns its current text as a string.
 */
namespace GalsaNia.Code.Scripts.DebugOnScreen
{
    public interface IDebugOnScreenProvider
    {
        string GetInfo();
    }
}
