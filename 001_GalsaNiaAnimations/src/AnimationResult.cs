namespace GalsaNia.Animations
{
    /// <summary>
    /// How a requested animation or visual state ended.
    /// </summary>
    public enum AnimationResult
    {
        /// <summary>Played to its end, or the state was reached.</summary>
        COMPLETED,
        /// <summary>Not played to its end: an unknown name, cleared from the queue, or its clip was missing.</summary>
        ABORTED
    }
}
