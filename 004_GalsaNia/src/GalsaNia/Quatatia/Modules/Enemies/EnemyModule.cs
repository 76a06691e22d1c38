/*
 * Enemy entity module that keeps the terrain given at construction and an Owner entity. It takes
 * part in spatial notifications as a listener for moves, flips, deformations and rotations, none
 * of which change its state.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Terrain;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Enemies {

	public class EnemyModule : IGameEntityModule, ISpatialStateListener
	{
        private ITerrain _terrain;

		public EnemyModule(ITerrain terrain) 
		{
            _terrain = terrain;
		}

		#region IGameEntityModule implementation
		public GameEntity Owner { get; set; }
		#endregion

		#region ISpatialStateListener implementation
		/// <summary>
		/// The @ prefix lets the keyword new serve as the name of the cell moved to.
		/// </summary>
		public void OnSpatialMoved (Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
		{

		}

		public void OnSpatialFlipped (IEnumerable<Cell> oldOccupiedCells)
		{
		}

		public void OnDeformed (IEnumerable<Cell> oldOccupiedCells)
		{			
		}

		public void OnSpatialRotated (IEnumerable<Cell> oldOccupiedCells)
		{	
		}

		#endregion
	}
}
