/*
 * Routes pointer and selection events to the active IInputMode and switches between modes.
 * Starting a mode cancels the active one, passes it the last injected cell, records the world
 * view's cell for modes that need a start position, and raises OnInputModeChanged. Stopping a mode
 * commits or cancels it and, unless that call started another mode, restores the default mode. The
 * last injected cell is kept so a newly started mode knows where the cursor is.
 */
using System;

namespace GalsaNia.Core.Game.Input
{
    // This manager delegates input handling to an IInputMode object.
    // It keeps track of the current mode; If a mode is removed, it's reverted to the default mode.
    public class InputManager : IInputManager
    {
        private IInputMode _defaultInputMode;
        public IInputMode DefaultInputMode
        {
            get
            {
                return _defaultInputMode;
            }
            set
            {
                // Replacing the default does not affect the running mode; the new value is used at
                // the next fallback.
                _defaultInputMode = value;
            }
        }

        private IInputMode _currentInputMode;
        private Cell _currentCell;

        private EventHandler OnInputModeChangedInvoker;
        public event EventHandler OnInputModeChanged
        {
            add
            {
                OnInputModeChangedInvoker += value;
            }
            remove
            {
                OnInputModeChangedInvoker -= value;
            }
        }

        public InputManager()
        {
            DefaultInputMode = new DefaultInputMode();
            // No cell has been injected yet, so the first mode gets SetCurrentCell(null).
            StartInputMode(_defaultInputMode);
        }

        public void StartInputMode(IInputMode inputMode)
        {
            if (_currentInputMode != null)
                _currentInputMode.Cancel();
            _currentInputMode = inputMode;
            _currentInputMode.SetCurrentCell(_currentCell);
            _currentInputMode.Start();
            if (_currentInputMode is IStartPositionInputMode)
                ((IStartPositionInputMode)_currentInputMode).StartPosition = WorldView.GetCurrentWorldViewCell();
            if (OnInputModeChangedInvoker != null)
                OnInputModeChangedInvoker(this, EventArgs.Empty);
        }

        public void StopInputMode(InputModeStop stop)
        {
            IInputMode stopping = _currentInputMode;
            // The field is cleared before Commit or Cancel runs so a mode can start another mode
            // from inside those calls: the null check below then sees the new mode and keeps it,
            // and StartInputMode doesn't cancel the stopping mode a second time.
            _currentInputMode = null;
            // Any other enum value stops the mode without calling Commit or Cancel.
            switch (stop)
            {
                case InputModeStop.Cancel:
                    stopping.Cancel();
                    break;
                case InputModeStop.Commit:
                    stopping.Commit();
                    break;
            }
            if (_currentInputMode == null)
                StartInputMode(_defaultInputMode);
        }

        public void InjectCurrentCell(Cell cell)
        {
            _currentCell = cell;
            _currentInputMode.SetCurrentCell(cell);
        }

        public void InjectDown(Cell cell)
        {
            _currentInputMode.SetDown(true, cell);
        }

        public void InjectUp(Cell cell)
        {
            _currentInputMode.SetDown(false, cell);
        }
        public void InjectClicked(Cell cell)
        {
            _currentInputMode.OnClicked(cell);
        }
        public void InjectEntitySelected(Entities.GameEntity gameEntity)
        {
            _selectedEntity = gameEntity;
            _currentInputMode.OnEntitySelected(gameEntity);
        }
        private Entities.GameEntity _selectedEntity;

        public void InjectEntityHeldDown(Entities.GameEntity gameEntity)
        {
            _currentInputMode.OnEntityHeldDown(gameEntity);
        }

        public bool Handles(Cell cell)
        {
            // Returns false only while no mode is set, which happens during a stop.
            return (_currentInputMode != null && _currentInputMode.IsHotZone(cell));
        }
        public void InjectDoubleClick(Cell cell)
        {

        }

        public bool SchouldScrollAtBorder
        {
            get
            {
                return _currentInputMode != null && _currentInputMode.ShouldScrollAtBorder;
            }
        }

        public IInputMode GetCurrentInputMode()
        {
            return _currentInputMode;
        }

        public bool IsDefaultInputMode()
        {
            // Reference comparison, so after DefaultInputMode is replaced, the running old default
            // no longer counts as the default.
            return _currentInputMode == _defaultInputMode;
        }

        private IWorldPositionProvider _worldView;
        public IWorldPositionProvider WorldView
        {
            get { return _worldView; }
            set { _worldView = value; }
        }
        public float HandledTouchX { get; set; }
        public float HandledTouchY { get; set; }
    }
}
