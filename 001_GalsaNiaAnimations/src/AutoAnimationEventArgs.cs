using System;

namespace GalsaNia.Animations
{
    /// <summary>
    /// The playback item an AnimationStarted or AnimationCompleted event is about.
    /// </summary>
    public class AutoAnimationEventArgs : EventArgs
    {
        public AutoAnimationEventArgs(AutoAnimationPlaybackItem item)
        {
            Item = item;
        }

        public AutoAnimationPlaybackItem Item { get; private set; }
    }
}
