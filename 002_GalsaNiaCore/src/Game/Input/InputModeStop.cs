namespace GalsaNia.Core.Game.Input
{
    /// <summary>
    /// How an input mode is ended: Commit keeps its result, Cancel drops it.
    /// </summary>
    public enum InputModeStop
    {
        Cancel,
        Commit
    }
}
