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
    /// energy, gives 5 XP and drops 2 carrots), planted from the seeds in the first account's
    /// inventory (the stand-in's data); its watering can lies beside them.
    /// </summary>
    public static class CarrotField
    {
        /// <summary>The data's carrot gives the given harvests.</summary>
        public static void AddTo(JObject data, int harvests)
        {
            data["templates"]["park/getGamePrototypes"]["plants"][0]["max_harvest"] = harvests;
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
