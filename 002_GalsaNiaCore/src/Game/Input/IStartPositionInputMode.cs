namespace GalsaNia.Core.Game.Input
{
    /// <summary>
    /// An input mode that wants to know where the view stood when it started; the InputManager
    /// sets StartPosition right after Start.
    /// </summary>
    public interface IStartPositionInputMode : IInputMode
    {
        Cell StartPosition { get; set; }
    }
}
