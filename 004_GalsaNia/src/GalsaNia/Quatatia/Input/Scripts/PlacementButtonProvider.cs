/*
 * Shows the cancel, confirm and rotate buttons while the input manager is in a committable input
 * mode, and hides them otherwise. It subscribes to mode changes in OnAwake and hands itself to the
 * committable mode as its ButtonProvider. It is placed at the centre of the placement's occupied
 * cells, or at the last handled touch. Update copies ConfirmEnabled onto the confirm button every
 * frame, so the active mode controls whether confirming is possible by setting that flag.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.User;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Input.Scripts
{
	public class PlacementButtonProvider : MoveToGameObject
	{		
		public PlacementButton CancelButton;
		public PlacementButton ConfirmButton;
		public PlacementButton RotateButton;

        public bool ConfirmEnabled
        {
            get { return _confirmEnabled; }
            set { _confirmEnabled = value; }
        }

        private bool _confirmEnabled;
		private InputManager _input;
        private IPlacementInputMode _placementInputMode;

        protected override void OnAwake()
        {
            base.OnAwake();
            var serviceLocator = ServiceLocator.Instance;
            // Casts to the concrete InputManager for the mode-changed event, StopInputMode and the
            // touch coordinates; any other IInputManager implementation makes this cast throw.
            _input = (InputManager)serviceLocator.GetService<IInputManager>();
            _input.OnInputModeChanged += OnInputModeChanged;                    
            // Starts hidden. Hiding deactivates the GameObject, so Update stops running, but the
            // event subscription still fires and can show it again.
            Hide();
        }

		private void Update()
		{	            
            if (ConfirmButton != null)
            {
                ConfirmButton.isEnabled = _confirmEnabled;
            }
		}

        public void CancelInputMode() 
        {
            _input.StopInputMode(InputModeStop.Cancel);
        }

        public void ConfirmInputMode()
        {
            _input.StopInputMode(InputModeStop.Commit);
        }

        public void Rotate()
        {
            var rotatable = _input.GetCurrentInputMode() as IRotationInputMode;
            if (rotatable != null)
            {
                // Each press turns the placement by a fixed 90 degrees; modes that aren't
                // rotatable ignore the press.
                rotatable.Rotate(90f);
            }
        }

		private void Hide() 
		{
			this.gameObject.SetActive(false);
		}

		private void Show() {
			this.gameObject.SetActive(true);
		}
        
        private void OnInputModeChanged(object sender, EventArgs e)
        {    
            _placementInputMode = _input.GetCurrentInputMode() as IPlacementInputMode;

            if (_input.GetCurrentInputMode() is ICommittableInputMode)
            {
                // The rotate button is hidden first and shown again only when the mode also
                // supports rotation, so it doesn't carry over from an earlier mode.
                RotateButton.gameObject.SetActive(false);
                Show();
                if(_input.GetCurrentInputMode() is IRotationInputMode)
                {
                    RotateButton.gameObject.SetActive(true);
                }
                if(_input.GetCurrentInputMode() is ICommittableInputMode)
                {
                    (_input.GetCurrentInputMode() as ICommittableInputMode).ButtonProvider = this;
                }
            }                   
            else
            {
                Hide();
            }
        }

        protected override Vector3 GetWorldPosition()
        {
            if (_placementInputMode != null)
            {
                var center = new Vector3();
                foreach (var cell in _placementInputMode.OccupiedCells)
                {
                    // Each cell adds its centre: X+0.5 on x and -(Y+0.5) on z, since grid Y maps
                    // to negative world z. For example, cells (0,0) and (1,0) give (0.5,0,-0.5)
                    // and (1.5,0,-0.5), which average to (1,0,-0.5).
                    center += new Vector3(cell.X + 0.5f, 0, -cell.Y - 0.5f);
                }
                center /= _placementInputMode.OccupiedCells.Count();
                return center;
            }
            // Without a placement mode, the touch coordinates are used with the same
            // Y-to-negative-z mapping.
            return new Vector3(_input.HandledTouchX, 0, -_input.HandledTouchY);
        }
	}
}
