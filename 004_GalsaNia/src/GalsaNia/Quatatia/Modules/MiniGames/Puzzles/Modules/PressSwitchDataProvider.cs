/*
 * Puzzle module for a pressure plate that is on while anything stands on it. Player trigger and
 * collision enters and exits share one counter. Each counter change recomputes the on state; when
 * it differs from the data, an UpdatePressSwitchCommand runs and StateChanged is raised. After
 * solving, the state no longer changes.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes;
using GalsaNia.Quatatia.Park.EntityModules;
using System;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules
{
	public class PressSwitchDataProvider : PuzzlePartDataProvider<VOPressSwitch>, IVisualStateProvider, IPlayerTriggerHandler, IPuzzleCollisionHandler
	{
		private int _activeCollisions = 0;
		private bool _solved = false;

		private int ActiveCollisions { 
			get { return _activeCollisions; }
			set { 
				_activeCollisions = value; 
				SetState(_activeCollisions > 0);
			} 
		}

		public PressSwitchDataProvider(VOPressSwitch data) : base(data)
		{

		}

		public override bool IsActivated()
		{
 			return Data.On;
		}

		public void OnPlayerEnterTrigger()
		{
			ActiveCollisions++;
		}

		public void OnPlayerExitTrigger()
		{
			// The clamp stops an exit without a matching enter from driving the count negative: at
			// 0, an exit gives 0, not -1.
			ActiveCollisions = Math.Max(0, ActiveCollisions - 1);
		}

		public void OnCollisionEnter()
		{
			ActiveCollisions++;
		}

		public void OnCollisionExit()
		{
			ActiveCollisions = Math.Max(0, ActiveCollisions - 1);
		}

		private void SetState(bool on)
		{
			if(_solved) return;

			if (on != Data.On)
			{
				UpdatePressSwitchCommand cmd = new UpdatePressSwitchCommand(this, on);
				cmd.Execute();
				StateChanged();
			}
		}
		
		protected override void InternalSolved()
		{
			_solved = true;
		}

		protected override void InternalReset()
		{
			ActiveCollisions = 0;
		}

		public bool HasVisualState(string state)
		{
			var visualState = Data.On ? "on" : "off";
			return state == visualState;
		}
	}
}
