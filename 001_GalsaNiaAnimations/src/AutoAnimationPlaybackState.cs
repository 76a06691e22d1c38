namespace GalsaNia.Animations
{
    /// <summary>
    /// Where a playback item is: its clip loading, waiting in a player's queue, playing, or ended.
    /// </summary>
    public enum AutoAnimationPlaybackState
    {
        Loading,
        Waiting,
        Playing,
        Completed,
        Aborted,
        /// <summary>Waiting, as the cutscene preview player names it: the clip is in, so it can start.</summary>
        CanStart = Waiting
    }
}
