namespace GalsaNia.Animations
{
    /// <summary>
    /// Plays the items a controller enqueues, one at a time and in order. The player starts the
    /// head of its queue once it is Waiting (its clip loaded) and nothing else plays, and reports
    /// each item's progress through the item's Start, Update, Complete and Abort.
    /// </summary>
    public interface IAnimationPlayer
    {
        AutoAnimationPlaybackItem CurrentAnimation { get; }

        /// <summary>
        /// The head of the queue, or null.
        /// </summary>
        AutoAnimationPlaybackItem PendingAnimation { get; }

        /// <summary>
        /// True when the controller may enqueue what plays next.
        /// </summary>
        bool InputRequired { get; }

        void Enqueue(AutoAnimationPlaybackItem anim);

        void ClearPendingAnimations();

        void CompleteCurrentAnimation();

        /// <summary>
        /// Ends the current animation: at once with fadeTime 0, else blending out over that share
        /// of the clip's length.
        /// </summary>
        void AbortCurrentAnimation(float fadeTime = 0);

        /// <summary>
        /// Moves the current animation to the given frame of the leading animation.
        /// </summary>
        void SyncronizeNormalizedTime(int currentMasterFrame);
    }
}
