/*
 * Receives a screenshot as a base64 string, and separately a signal when visual effects finish.
 */
namespace GalsaNia.Quatatia.Modules.Social
{
    public interface IScreenshotReciver
    {
        void ReciveScreenshot(string base64);
        void ScreenshotVisualEffectsDone();
    }
}
