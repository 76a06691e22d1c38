/*
 * Puzzle module for a lever the player flips by clicking. Entering the trigger shows a lever pin,
 * and clicking it makes the player interact with the entity. Clicking the entity runs
 * ToggleSwitchCommand, plays the player's lever animation for the new state and raises
 * StateChanged. Reset flips the lever back without animation when it differs from its initial
 * state, and solving freezes it and removes its pins.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park.EntityModules;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules
{
	public class SwitchDataProvider : PuzzlePartDataProvider<VOSwitch>, IVisualStateProvider, IPlayerTriggerHandler, IEntityClickedModule, IPinActionHandler
	{
		private bool _solved = false;
		protected readonly PinConfig SWITCH_PIN = new PinConfig("switch_pin", PinBaseType.Info, float.PositiveInfinity){IconName = "icon_lever_gold"};

		public SwitchDataProvider(VOSwitch data) : base(data)
		{
		}

		protected override void InternalReset()
		{
			// Reset relies on one Toggle bringing On back to InitialOn, so it is skipped when the
			// two already match.
			if (Data.On != Data.InitialOn) {
				Toggle(false);		
			}
		}

		public override bool IsActivated()
		{
 			return Data.On;
		}

		public void OnPlayerEnterTrigger()
		{
			if(!_solved)
			{
				Owner.GetModule<PinModule>().ShowPin(SWITCH_PIN);
			}
		}

		public void OnPlayerExitTrigger()
		{
			Owner.GetModule<PinModule>().HidePin(SWITCH_PIN);
		}

		public void CommitPinAction(PinConfig pinConfig)
		{
			Owner.GetModule<EntityInteractionModule>().Interact(InteractionType.MoveAndClick);
		}

		private void Toggle(bool playAnimation = true)
		{
			// Once solved, no command, animation or StateChanged happens.
			if(_solved) return;

			ToggleSwitchCommand cmd = new ToggleSwitchCommand(this);
			cmd.Execute();

			if (playAnimation)
			{
				// Data.On is read after the command has run, so the animation matches the new
				// state.
				if (Data.On)
				{
					PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("default_lever_on", null, false);
				}
				else
				{
					PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("default_lever_off", null, false);
				}
			}
			StateChanged();
		}
		
		public bool HasVisualState(string state)
		{
			var visualState = Data.On ? "on" : "off";
			return state == visualState;
		}

		public bool EntityClicked(bool ownPark)
		{
			Toggle(true);
			return true;
		}

		protected override void InternalSolved()
		{
			_solved = true;
			Owner.GetModule<PinModule>().HideAllPins();
		}
	}
}
