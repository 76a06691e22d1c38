/*
 * Module on the puzzle's reset switch entity that groups the puzzle's parts. While the player is
 * in an unsolved puzzle's area, it asks over the bus for the reset button to be shown, and hides
 * it when the player leaves. Solve hides the button, solves each registered part and marks the
 * data solved. Reset resets each part and walks the player to the stored reset position. Only
 * parts registered before Solve or Reset are affected.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Scripts;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Triggers.Commands;
using GalsaNia.Quatatia.Modules.Triggers.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using UnityEngine;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
	public class PuzzleDataProvider : IGameEntityModule, ITemplateNameProviderModule, IPlayerTriggerHandler
	{
		private VOPuzzle _data;
		private List<PuzzlePartDataProvider> _parts;
		private IMessageBus _bus;

		public PuzzleDataProvider(VOPuzzle data, IMessageBus bus)
		{
			_data = data;
			_bus = bus;
			_parts = new List<PuzzlePartDataProvider>();
		}

		public VOPuzzle Data
		{
			get
			{
				return _data;
			}
		}

		#region ITemplateNameProviderModule implementation

		public string TemplateName
		{
			get { return _data.GameObjectId; }
		}

		public GameEntityType GameEntityType
		{
			get { return GameEntityTypeStone.PUZZLES; }
		}

		#endregion

		public void RegisterPuzzlePart(PuzzlePartDataProvider part)
		{
			_parts.Add(part);
		}

		public void OnPlayerEnterTrigger()
		{
			if(!_data.Solved)
			{
				_bus.Publish(new TogglePuzzleResetButtonMessage(this, true));
			}
		}

		public void OnPlayerExitTrigger()
		{
			_bus.Publish(new TogglePuzzleResetButtonMessage(this, false));
		}
		
		public void Solve()
		{
			// The button is hidden first, and the solved flag then keeps later enters from showing
			// it again.
			_bus.Publish(new TogglePuzzleResetButtonMessage(this, false));
			foreach (var part in _parts)
			{
				part.Solve();
			}
			_data.Solved = true;
		}

		public void Reset()
		{
			foreach (var part in _parts)
			{
				part.Reset();
			}

			// The player is sent to the reset cell only after every part has been reset.
			PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.MoveToCell(_data.PlayerResetPosition.ToCell());
		}

		public GameEntity Owner { get; set; }
	}
}
