/*
 * Frees the ground tiles under a plant and removes the plant entity from the current park
 * instance. The constructor finds the grounds whose occupied-cell bounds intersect the plant's
 * bounds and records their ids. ExecuteCommand clears Occupied on those grounds and then removes
 * the plant. AddTransferData sends the plant id and the recorded ground ids.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Agriculture.Commands
{
	public class RemovePlantCommand : AbstractCommand
	{
		/// <summary>
		/// This is a deferred LINQ Where query, so each enumeration runs the intersection test
		/// again against the entities present at that moment.
		/// </summary>
		private IEnumerable<GameEntity> _grounds;
		private List<MongoId> _groundIds;

		private PlantDataProvider _dataProvider;

		public RemovePlantCommand(PlantDataProvider dataProvider)
		{
			_dataProvider = dataProvider;

			// Find all grounds that are occupied by this plant
			_grounds = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.
				GetEntitiesOfType(GameEntityTypeStone.GROUNDS).
				Where(e => e.Spatial.OccupiedCells.Bounds.Intersects(dataProvider.Owner.Spatial.OccupiedCells.Bounds));

			// The ids are copied into a list here, at construction, so the transfer data keeps the
			// grounds found before the plant is removed.
			_groundIds = new List<MongoId>();
			foreach (var ground in _grounds)
				_groundIds.Add(ground.GetModule<ParkObjectDataProvider>().Id);
		}

		protected override void ExecuteCommand()
		{
			foreach (var ground in _grounds)
				ground.GetModule<GroundDataProvider>().Occupied = false;
			
			// Remove the plant from the park
			ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.RemoveEntity(_dataProvider.Owner);
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			data.Add("instance_id", _dataProvider.Id);
			data.Add("ground_ids", _groundIds);
		}

		public override string CommandName {
			get { return "removePlant"; }
		}
	}
}
