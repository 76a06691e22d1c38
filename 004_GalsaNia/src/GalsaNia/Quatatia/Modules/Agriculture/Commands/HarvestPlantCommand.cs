/*
 * Harvests a plant. Every ground entity whose occupied-cell bounds intersect the plant's is reset
 * to GroundType.None and its id recorded. Then energy is spent, fixed products and random loot
 * drop at the plant's cell and XP is granted. One harvest is used up: the plant either regrows for
 * another round or, when none remain, gets a particle effect and is handed to RemovePlantCommand.
 * The plant id and the ground ids go into the transfer data.
 */
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Modules.Grounds;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Agriculture.Commands
{
	public class HarvestPlantCommand : AbstractDropProductsCommand
	{
		private PlantDataProvider _dataProvider;
		
		private int _cellX;
		private int _cellY;
		private int _cellZ;

		/// <summary>
		/// Filled only by ExecuteCommand; AddTransferData sends it as ground_ids.
		/// </summary>
		private List<MongoId> _groundIds;
		private IEnumerable<GameEntity> _grounds;

		public HarvestPlantCommand(PlantDataProvider dataProvider)
		{
			_dataProvider = dataProvider;
		}

		protected override void ExecuteCommand()
		{
			_grounds = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
				.GetEntitiesOfType(GameEntityTypeStone.GROUNDS)
				.Where(e => e.Spatial.OccupiedCells.Bounds.Intersects(_dataProvider.Owner.Spatial.OccupiedCells.Bounds));

			_groundIds = new List<MongoId>();
			
			foreach (var ground in _grounds)
			{
				_groundIds.Add(ground.GetModule<ParkObjectDataProvider>().Id);
				ground.GetModule<GroundDataProvider>().CurrentType = GroundType.None;
			}

			// The cell is kept in fields because DropProducts and RedeemLoot take it as separate
			// coordinates.
			_cellX = _dataProvider.Owner.Spatial.Cell.X;
			_cellY = _dataProvider.Owner.Spatial.Cell.Y;
			_cellZ = _dataProvider.Owner.Spatial.Cell.Z;

			ConsumeEnergy();
			DropProducts();
			GrantXp();

			// Worked example: 3 remaining harvests become 2, and the plant regrows for
			// GrowthDuration from now with its full water need. 1 becomes 0, and the completion
			// time is cleared.
			_dataProvider.Data.RemainingHarvests--;
			if (_dataProvider.Data.RemainingHarvests > 0) //Plant can be harvested again
			{
				_dataProvider.Data.CompletionTime = EpochTime.FromDelta(_dataProvider.Template.GrowthDuration);
				_dataProvider.Data.RequiredWater = _dataProvider.Template.RequiredWater;
			}
			else //Plant is dead
			{
				_dataProvider.Data.CompletionTime = null;
			}

			// Published for both outcomes, before RemovePlantCommand runs.
			_messageBus.Publish(new EntityStateChangedMessage(this, _dataProvider.Owner));
			
			if (_dataProvider.CompletionTime == null) //Plant is dead, remove it and its object
			{
				var position = _dataProvider.Owner.Spatial.CenterCell.ToWorldPos()
				               + new Vector3(0.5f, 0, -0.5f);
				var particle = new ParticleVisualEffect(position, Vector3.zero, "HarvestEffect");
				_messageBus.Publish(new EffectMessage(this, particle));
				
				var command = new RemovePlantCommand(_dataProvider);
				command.Execute();
			}

			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("harvest");
		}

		private void GrantXp()
		{
			if (_dataProvider.Template.HarvestXp > 0)
			{
				ServiceLocator.Instance
					.GetService<IUserLevelProvider>()
					.GrantXp(_dataProvider.Template.HarvestXp, _dataProvider.Owner.Spatial.Cell.ToWorldPos(), true);
			}
		}

		private void ConsumeEnergy()
		{
			if (_dataProvider.Template.HarvestEnergy > 0)
			{
				ServiceLocator.Instance.GetService<IEnergyManager>().ConsumeEnergy(_dataProvider.Template.HarvestEnergy);
			}
		}

		private void DropProducts()
		{
			foreach (var product in _dataProvider.Template.Products)
			{
				// Mathf.RoundToInt rounds halves to the even number, so an amount of 2.5 drops 2
				// and 3.5 drops 4.
				DropFixedProduct(product.ProductId, Mathf.RoundToInt(product.Amount), _cellX, _cellY, _cellZ);
			}

			if (_dataProvider.Template.LootSlots != null)
			{
				foreach (var lootSlot in _dataProvider.Template.LootSlots)
				{
					// Loot slots are optional in the template. Each slot is passed with its chance
					// and loot table, and RedeemLoot runs once after all of them.
					DropRandomLoot(lootSlot.Chance, lootSlot.LootTableId);
				}
			}

			RedeemLoot(_cellX, _cellY, _cellZ);
		}

		protected override void AddTransferData(Dictionary<string, object> data)
		{
			base.AddTransferData(data);
			data.Add("instance_id", _dataProvider.Id);
			data.Add("ground_ids", _groundIds);
		}

		public override string CommandName
		{
			get { return "harvestPlant"; }
		}
	}
}
