using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agriculture.Park;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Park;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Tests.Game.Agriculture
{
    /// <summary>
    /// A carrot field (grows 1 second after its one watering, 1 energy and 1 XP; harvest costs 2
    /// energy, gives 5 XP and drops 2 carrots), planted from seeds in the first account's
    /// inventory; a watering can lies beside them.
    /// </summary>
    public static class CarrotField
    {
        /// <summary>The seeds and the watering can in the first account's inventory; the field gives the given harvests.</summary>
        public static void AddTo(JObject data, int harvests = 1)
        {
            data["templates"]["park/getGamePrototypes"]["plants"][0]["max_harvest"] = harvests;
            var slots = data["users"]["accounts"][0]["profile"]["inventory"]["slots"];
            slots[0]["item"] = new JObject { ["product_id"] = "seed_carrot", ["count"] = 2 };
            slots[1]["item"] = new JObject { ["product_id"] = "watering_can", ["count"] = 1, ["tool_info"] = new JObject { ["durability"] = 10 } };
        }

        /// <summary>Places a seed from the inventory on the cell, as the construction mode's drop does.</summary>
        public static PlantDataProvider Plant(int x, int y)
        {
            var construction = ServiceLocator.Instance.GetService<IConstructionManager>();
            IInventorySlot seeds = ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("seed_carrot");
            construction.ConstructFromInventory(seeds, construction.GetPlanForObject("plant_carrot"), Cell.GetCell(x, y, 0));
            return Fields.Last().GetModule<PlantDataProvider>();
        }

        /// <summary>The player's click on the field takes up the watering can; its hit waters it.</summary>
        public static void Water(PlantDataProvider field)
        {
            var water = field.Owner.GetModule<PlantWaterModule>();
            water.EntityClicked(true);
            water.OnHit(UnityEngine.Vector3.zero);
        }

        public static System.Collections.Generic.IEnumerable<GameEntity> Fields
        {
            get { return ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PLANT); }
        }
    }
}
