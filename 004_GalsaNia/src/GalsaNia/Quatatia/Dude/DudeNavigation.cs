/*
 * Answers GetNearestCellToDudeMessage by writing into it the cell beside the given entity that has
 * the shortest path from the dude. The entity's interaction points are tried first, and the cells
 * bordering the entity are scanned only when no point gives a reachable cell. Path length is the
 * node count returned by the dude's path finder. When nothing is reachable the answer is null and
 * the dude says the can't-find-path line. The subscription is made in Awake and disposed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;

namespace GalsaNia.Quatatia.Dude
{
	/// <summary>
	/// Component for the Dude which finds reachable cells next to entities.
	/// </summary>
	public class DudeNavigation : MonoBehaviour
	{
		#region Fields
		/// <summary>
		/// Reference to the dude instance.
		/// </summary>
		public Dude Dude;

		private MessageSubscriptionToken _token;
		private Terrain.Terrain _terrain;

		#endregion

		#region Behaviour Methods

		void Awake()
		{
			IMessageBus bus = ServiceLocator.Instance.GetService<IMessageBus>();
			_token = bus.Subscribe<GetNearestCellToDudeMessage>(FindNearestCell);
			_terrain = FindObjectOfType<Terrain.Terrain>();
		}

		void OnDestroy()
		{
			_token.Dispose();
		}

		#endregion

		#region Private Methods


		/// <summary>
		/// Find the cell next to the given entity, which has the shortest path towards the dude.
		/// </summary>
		/// <param name="msg">Message containing the entity</param>
		private void FindNearestCell(GetNearestCellToDudeMessage msg)
		{
			var canPath = false;
			int d;
			int cellDistance = int.MaxValue;
			Cell cell = null;

			EntityInteractionModule interactionModule = msg.Entity.GetModule<EntityInteractionModule>();
			if (interactionModule != null && interactionModule.InteractionPoints != null && interactionModule.InteractionPoints.Length > 0)
			{
				foreach (var interactionPoint in interactionModule.InteractionPoints)
				{
					canPath = FindPath(interactionPoint.Cell, out d, interactionPoint.FindLowestCell);
					// The strict comparison keeps the first of several equally short candidates.
					if (canPath && d < cellDistance)
					{
						cellDistance = d;
						if (interactionPoint.FindLowestCell)
						{
							var node = GetLowestNodeOnCell(interactionPoint.Cell);
							if (node != null)
							{
								// Turns the node back into a cell by inverting
								// GetLowestNodeOnCell's mapping: node Z -4 gives cell Y -(-4 + 1)
								// = 3, and node height Y becomes the cell's Z.
								cell = Cell.GetCell(node.X, -(node.Z + 1), node.Y);
							}
						}
						else
						{
							cell = interactionPoint.Cell;
						}
					}
				}
			}

			if (cell == null)
			{
				CellSet borderingCells = null;
				if (msg.Entity.Spatial is GalsaNia.Core.Game.Entities.Modules.SimpleSpatialModule)
				{
					// For a simple spatial module, a cell set is built around the entity, offset
					// by 2 from its cell and widened from its footprint bounds; the borders of
					// that set are searched.
					borderingCells = new CellSet
					(
						msg.Entity.Spatial.Cell.X - 2,
						msg.Entity.Spatial.Cell.Y - 2,
						msg.Entity.Spatial.OccupiedCells.Bounds.Width + 2,
						msg.Entity.Spatial.OccupiedCells.Bounds.Height + 3,
						msg.Entity.Spatial.Cell.Z,
						1
					);
				}
				else
				{
					borderingCells = msg.Entity.Spatial.OccupiedCells;
				}

				foreach (Cell borderingCell in borderingCells.GetBorderingCells(false))
				{
					canPath = FindPath(borderingCell, out d, false);
					if (canPath && d < cellDistance)
					{
						cellDistance = d;
						cell = borderingCell;
					}
				}
			}

			if (cell == null)
			{
				Dude.Say("message_cant_find_path");
			}

			msg.NearestCell = cell;
		}

		private bool FindPath(Cell target, out int distance, bool findLowestCell)
		{
			distance = -1;

			NavigationNode targetNode = null;
			if (!findLowestCell)
			{
				targetNode = _terrain.GetNavigationNode(target, true);
			}
			else
			{
				targetNode = GetLowestNodeOnCell(target);
			}

		    if (targetNode == null || targetNode.Blocked)
		    {
		        return false;
		    }

		    if (Dude.PathFinder.Find(Dude.ActualNavigationNode, targetNode))
		    {
		        distance = Dude.PathFinder.GetPath().Count();
		    }

		    // Distance stays -1 when no path is found, so the result is false; a path of zero
		    // nodes also counts as unreachable.
		    return distance > 0;
		}

		private NavigationNode GetLowestNodeOnCell(Cell cell)
		{
			// The start value 999 means a node at height 999 or above is never picked.
			int min = 999;
			NavigationNode lowest = null;

			// Cell Y maps to navigation Z as -Y - 1; for example, cell Y 0 becomes Z -1.
			List<NavigationNode> nodes = _terrain.GetNavigationNodesForXZ((short)cell.X, (short)(-cell.Y-1));
		    if (nodes != null)
		    {
		        foreach (NavigationNode node in nodes)
		        {
		            if (!node.Blocked && node.Y < min)
		            {
		                min = node.Y;
		                lowest = node;
		            }
		        }
		    }

			return lowest;
		}

		#endregion
	}
}
