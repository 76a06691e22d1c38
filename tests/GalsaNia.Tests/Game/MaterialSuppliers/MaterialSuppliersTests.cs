using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Park.MaterialSupplier.EntityModules;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using Xunit;

namespace GalsaNia.Tests.Game.MaterialSuppliers
{
    /// <summary>
    /// The data's tree and rock in the park: a tap walks the player there and selects the fitting
    /// tool from his inventory (the axe, the pickaxe), whose chop or mine animation's event lands
    /// the hit, and the material drops into the park, where a click picks it up.
    /// </summary>
    [Collection("UnityHost")]
    public class MaterialSuppliersTests : GameRun
    {
        [Fact]
        public void The_tapped_tree_is_chopped_and_the_rock_mined_and_their_materials_picked_up()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            int wood = inventory.GetProductCount("wood"), stone = inventory.GetProductCount("stone");

            var tree = Harvest("supplier_tree");
            var rock = Harvest("supplier_rock");

            Assert.Equal(new[] { 2, 2 }, new[] { tree.QuarriesLeft, rock.QuarriesLeft });
            Assert.Equal(new[] { "5a0000000000000000000c01 5a000000000000000000002c", "5a0000000000000000000c02 5a000000000000000000002d" },
                Harvested().Select(c => (string)c["instance_id"] + " " + (string)c["used_tool"]));
            Assert.Equal(new[] { wood + 2, stone + 2 }, new[] { inventory.GetProductCount("wood"), inventory.GetProductCount("stone") });
        }

        /// <summary>Taps the supplier's view, runs until the hit has dropped its material and picks that up.</summary>
        private MaterialSupplierDataProvider Harvest(string id)
        {
            var supplier = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER)
                .Select(e => e.GetModule<MaterialSupplierDataProvider>()).Single(s => s.Template.Id == id);
            int harvested = Harvested().Count();
            ContextMenus.Tap.On(supplier.Owner);
            ProductInPark drop = null;
            Assert.True(RunUntil(() => (drop = ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>().FirstOrDefault()) != null, 600, 0.05f));
            ProductsInParkManager.Instance.OnPointerClick(new PointerEventData(null) { pointerEnter = drop.gameObject });
            Assert.True(RunUntil(() => Harvested().Count() > harvested && !ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>().Any(), 600, 0.1f));
            return supplier;
        }

        private System.Collections.Generic.IEnumerable<JObject> Harvested()
        {
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == "harvestMaterialSupplier");
        }
    }
}
