using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Items.Production.Notifications;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using Newtonsoft.Json.Linq;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Production
{
    /// <summary>A workshop's production window: its slots, and the products a free slot may start.</summary>
    [Collection("UnityHost")]
    public class ProductionTests : GameRun
    {
        [Fact]
        public void A_free_slot_of_the_production_window_offers_the_workshops_products_and_choosing_one_asks_how_many()
        {
            var workshop = Start();
            var menu = Tap.On(workshop.Owner);
            Assert.IsType<ProductionBuildingContextMenu>(menu);
            Tap.Press(menu, "produktionsfenster");
            var window = Shown<ProductionWindow>();
            Assert.True(RunUntil(() => window.SlotOverview.GetComponentsInChildren<ProductionSlotViewModel>().Any(s => s.Slot != null), 10, 0.1f));
            IProductionSlot slot = window.SlotOverview.GetComponentsInChildren<ProductionSlotViewModel>().Single(s => s.Slot != null).Slot;

            Click(window, "Slots/Page1/ProductionSlot(Clone)");
            Assert.False(window.SlotOverview.gameObject.activeSelf);
            var offered = window.ProductSelection.GetComponentsInChildren<ProductConversionViewModel>().Single(c => c.ProductConversion != null);
            Assert.Equal("conv_plank", (string)offered.ProductConversion.Id);
            offered.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            var choose = (ChooseProductionNotificationData)Of<ShowPopupMessage>().Single(p => p.PopupType == typeof(ChooseProductionNotification)).Data;
            Assert.Same(offered.ProductConversion, choose.ProductConversion);
            Assert.Same(slot, choose.ProductionSlot);
        }

        /// <summary>A workshop with one free production slot that makes wood from stone, and 3 stones.</summary>
        private ProductionEntityModule Start()
        {
            var data = _host.Server.Data;
            data["templates"]["park/getGamePrototypes"]["buildings"] = new JArray(new JObject
            {
                ["_id"] = "building_workshop", ["building_type"] = "production",
                ["production_slots"] = new JArray(new JObject { ["Id"] = "5a0000000000000000000901", ["Type"] = "Normal", ["Locked"] = false }),
            });
            data["templates"]["products/getProductConversions"] = new JArray(new JObject
            {
                ["_id"] = "conv_plank", ["building_id"] = "building_workshop", ["Duration"] = 60,
                ["Price"] = new JObject { ["type"] = "Balance", ["price"] = 10, ["currency"] = "Default" },
                ["Sources"] = new JArray(new JObject { ["product_id"] = "stone", ["Quantity"] = 1 }),
                ["Results"] = new JArray(new JObject { ["product_id"] = "wood", ["Quantity"] = 1 }),
            });
            data["parks"]["5a0000000000000000000001"]["buildings"] = new JArray(new JObject
            {
                ["_id"] = "5a0000000000000000000801", ["building_id"] = "building_workshop", ["cell_x"] = 14, ["cell_y"] = 14, ["cell_z"] = 0,
                ["upgrade_stage"] = 1, ["upgrades"] = new JArray(), ["production_slots"] = new JArray(),
            });
            data["users"]["accounts"][0]["profile"]["inventory"]["slots"][0]["item"] = new JObject { ["product_id"] = "stone", ["count"] = 3 };
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS).Single()
                .GetModule<ProductionEntityModule>();
        }
    }
}
