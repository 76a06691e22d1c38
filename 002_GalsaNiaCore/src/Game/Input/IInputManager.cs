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
        bool IsDefaultInputMode();

        void InjectCurrentCell(Cell cell);
        void InjectDown(Cell cell);
        void InjectUp(Cell cell);
        void InjectClicked(Cell cell);
        void InjectDoubleClick(Cell cell);
        void InjectEntitySelected(GameEntity gameEntity);
        void InjectEntityHeldDown(GameEntity gameEntity);
        bool Handles(Cell cell);
    }
}
