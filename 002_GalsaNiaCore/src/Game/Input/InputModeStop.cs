namespace GalsaNia.Core.Game.Input
{
    /// <summary>
    /// How an input mode is ended: Commit keeps its result, Cancel drops it; SloEnded (the session
    /// ended) leaves it without either.
    /// </summary>
    public enum InputModeStop
    {
        Cancel,
        Commit,
        SloEnded
    }
}
