/*
 * Collects a production building as products. It runs the base product-collection command, then
 * removes the building's owner entity from the main entity manager and adds the building's
 * instance id to the transfer data. For each product that lands in an inventory slot, it publishes
 * an overlay effect that moves the product's sprite from the building to that slot.
 */
#region

using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Park;
using UnityEngine;

#endregion

namespace GalsaNia.Quatatia.Modules.Buildings {
    public class CollectProductionBuildingCommand : CollectProductCommand
    {
        public override string CommandName {
            get { return "collectBuilding"; }
        }

        //================================================================================
        // Private Fields
        //================================================================================

        private readonly BuildingDataProvider _building;

        //================================================================================
        // Constructors
        //================================================================================

        public CollectProductionBuildingCommand(
            BuildingDataProvider building,
            IEnumerable<InventorySlotUpdateInfo> infos) : base(infos, false)
        {
            _building = building;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            _instanceManager.Main.EntityManager.RemoveEntity(_building.Owner);
        }

        protected override void AddTransferData(Dictionary<string, object> data) {
            base.AddTransferData(data);
            // Dictionary.Add throws on a duplicate key, so the base transfer data must not already
            // hold instance_id.
            data.Add("instance_id", _building.Id);
        }

        protected override void OnProductAdded(InventorySlotUpdateInfo info)
        {
            // The start point is the building's cell, turned into a world position and then into a
            // position on the UI_Ingame canvas. The sprite comes from the product template of the
            // building's construction plan, not from the building template itself.
            var pos = WorldGUIUtils.World2UIPosition(_building.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
            var constructionManager = ServiceLocator.Instance.GetService<IConstructionManager>();
            var ConstructionPlan = constructionManager.GetPlanForObject(_building.Template.Id);
            var effect = new MoveSpriteVisualEffect(
                                            ProductUtils.GetProductImageSprite(ConstructionPlan.ProductTemplate), 
                                             pos,
                                            InventoryWidget.Instance.GetSlotPosition(info.Slot), EffectLayer.Overlay,
                                            "DroppedResourceEffect");
            _messageBus.Publish(new EffectMessage(this, effect));
        }
    }
}
