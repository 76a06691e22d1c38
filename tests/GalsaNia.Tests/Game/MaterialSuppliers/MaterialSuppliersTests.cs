using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Park.MaterialSupplier.EntityModules;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Tests.Game.ContextMenus;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace GalsaNia.Tests.Game.MaterialSuppliers
{
    /// <summary>
    /// The data's tree in the park, chopped with the axe from the player's inventory: the tap selects
    /// the axe, the chop animation's event lands the hit (OnHit), and the wood drops into the park.
    /// </summary>
    [Collection("UnityHost")]
    public class MaterialSuppliersTests : GameRun
    {
        [Fact]
        public void Chopping_the_tree_with_the_axe_drops_wood_which_the_player_picks_up()
        {
            Assert.True(RunUntil(() => Sent("updateParkSimulation") != null));
            var tree = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER)
                .Select(e => e.GetModule<MaterialSupplierDataProvider>()).Single(s => s.Template.Id == "supplier_tree");

            var inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            int woodBefore = inventory.GetProductCount("wood");

            Tap.On(tree.Owner);
            tree.Owner.GetModule<HarvestMaterialSupplierModule>().OnHit(Vector3.zero);
            var wood = ProductsInParkManager.Instance.GetComponentsInChildren<ProductInPark>().Single();
            ProductsInParkManager.Instance.OnPointerClick(new PointerEventData(null) { pointerEnter = wood.gameObject });
            ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
            Assert.True(RunUntil(() => Sent("harvestMaterialSupplier") != null));

            Assert.Equal(2, tree.QuarriesLeft);
            var harvested = Sent("harvestMaterialSupplier");
            Assert.Equal(new object[] { "5a0000000000000000000c01", "5a000000000000000000002c" }, new object[] { (string)harvested["instance_id"], (string)harvested["used_tool"] });
            Assert.Equal(woodBefore + 2, inventory.GetProductCount("wood"));
        }

        private JObject Sent(string command)
        {
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
