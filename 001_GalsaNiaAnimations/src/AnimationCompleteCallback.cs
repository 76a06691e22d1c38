namespace GalsaNia.Animations
{
    /// <summary>
    /// Answers a PlayAnimation or SetVisualState request once it has ended.
    /// </summary>
    public delegate void AnimationCompleteCallback(AnimationResult result);
}
