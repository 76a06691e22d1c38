namespace GalsaNia.Animations
{
    /// <summary>
    /// Told the new state's name each time an animation provider changes its visual state.
    /// </summary>
    public delegate void VisualStateChangedHandler(IAnimationProvider sender, string newStateName);
}
