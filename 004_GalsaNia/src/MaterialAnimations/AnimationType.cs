/*
 * Playback modes for material animations, named Loop, Ping and Once.
 */
namespace MaterialAnimations
{
    public enum AnimationType
    {
        Loop,
        Ping,
        Once
    }
}
