namespace GalsaNia.Animations
{
    /// <summary>
    /// How a requested animation or visual state ended.
    /// </summary>
    public enum AnimationResult
    {
        /// <summary>Played to its end, or the state was reached.</summary>
        COMPLETED,
        /// <summary>Dropped before or while playing: cleared from the queue, or its clip was missing.</summary>
        ABORTED,
        /// <summary>The controller has no animation or state of that name.</summary>
        NOT_FOUND
    }
}
