using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Game.Input
{
    /// <summary>
    /// Hands the player's input to the current input mode. One mode is current at any time; when
    /// a mode stops, the default mode takes over.
    /// </summary>
    public interface IInputManager
    {
        void StartInputMode(IInputMode inputMode);
        /// <summary>
        /// Without an argument the mode is stopped plainly, which cancels it.
        /// </summary>
        void StopInputMode(InputModeStop stop = InputModeStop.Cancel);
        IInputMode GetCurrentInputMode();
        void InjectEntitySelected(GameEntity gameEntity);
    }
}
