/*
 * Two overlay states; show is 0 and hide is 1.
 */
namespace GalsaNia.Quatatia.Modules.Social.Messages
{
    public enum OverlayState { show, hide }
}
