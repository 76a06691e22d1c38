namespace GalsaNia.Animations
{
    /// <summary>
    /// Something that keeps a visual state and tells its listeners when it changes.
    /// </summary>
    public interface IAnimationProvider
    {
        string CurrentStateName { get; }

        void RegisterVisualStateChangedHandler(VisualStateChangedHandler handler);

        void UnregisterVisualStateChangedHandler(VisualStateChangedHandler handler);
    }
}
