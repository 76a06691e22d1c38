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
        /// <summary>The templates and the inventory, in the server's data before the game starts.</summary>
        public static void AddTo(JObject data, int harvests = 1)
        {
            var products = (JArray)data["templates"]["products/getProducts"]["templates"];
            products.Add(Product("carrot", "material"));
            products.Add(Product("seed_carrot", "construction", "construction_info", new JObject { ["object_id"] = "plant_carrot", ["construction_type"] = "Plant" }));
            products.Add(Product("watering_can", "tool", "tool_info", new JObject { ["activity_types"] = new JArray("water"), ["durability"] = 10 }));
            ((JArray)data["templates"]["park/getGamePrototypes"]["plants"]).Add(new JObject
            {
                ["_id"] = "plant_carrot", ["growth_duration"] = 1, ["max_harvest"] = harvests, ["required_water"] = 1, ["activity_types"] = new JArray("water"),
                ["harvest_energy"] = 2, ["harvest_xp"] = 5, ["water_xp"] = 1, ["water_energy"] = 1,
                ["products"] = new JArray(new JObject { ["product_id"] = "carrot", ["amount"] = 2 }), ["loot_slots"] = new JArray(),
            });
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

        private static JObject Product(string id, string category, string info = null, JObject infoData = null)
        {
            var product = new JObject { ["_id"] = id, ["categories"] = new JArray(category), ["skin"] = id, ["max_stack"] = 99, ["may_discard"] = true, ["min_level"] = 1 };
            if (info != null)
            {
                product[info] = infoData;
            }
            return product;
        }
    }
}
