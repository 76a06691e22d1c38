/*
 * Drives the park's workshop through the player's own taps, clicks and drags. StartWorkshop waits
 * until the park simulation has been sent to the server, then returns the one building that has a
 * production module. Each test opens that building's production window from its context menu,
 * picks the only conversion offered, conv_bench, for the free slot, and confirms the purchase
 * popups. CollectByFinishPin then waits for the finished production's pin and taps it. The second
 * test first fills the last free slot with warehouse wood, so the collection overflows and has to
 * go through the inventory full popup.
 */
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Notifications;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Items.Production.Notifications;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Buildings;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Production
{
    /// <summary>The park's workshop: its production window's free slot makes a bench of 2 wood, collected by its finish pin.</summary>
    [Collection("UnityHost")]
    public class ProductionTests : GameRun
    {
        [Fact]
        public void The_workshop_makes_a_bench_of_two_wood_and_its_finish_pin_collects_it()
        {
            var workshop = StartWorkshop();
            var inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            // Read before production so the later check can see exactly 2 wood spent; for example,
            // 8 at the start must leave 6.
            int wood = inventory.GetProductCount("wood");
            // Tap.On returns the context menu that the tap opened, and Press then clicks its
            // production window button.
            var menu = Tap.On(workshop);
            Assert.IsType<ProductionBuildingContextMenu>(menu);
            Tap.Press(menu, "produktionsfenster");
            var window = Shown<ProductionWindow>();
            // The slot views can exist before their Slot is bound, so the clicks wait until at
            // least one of them holds a slot.
            Assert.True(RunUntil(() => window.SlotOverview.GetComponentsInChildren<ProductionSlotViewModel>().Any(s => s.Slot != null), 10, 0.1f));

            Click(window, "Slots/Page1/ProductionSlot(Clone)");
            // Single throws unless exactly one conversion view is bound, so an extra recipe in the
            // data fails the test here.
            var offered = window.ProductSelection.GetComponentsInChildren<ProductConversionViewModel>().Single(c => c.ProductConversion != null);
            Assert.Equal("conv_bench", (string)offered.ProductConversion.Id);
            offered.GetComponent<Button>().onClick.Invoke();
            Assert.IsType<ChooseProductionNotification>(Popups.Shown);
            Popups.Click("BuyButton");
            // After BuyButton the choose popup gives way to the confirmation popup, and that
            // popup's first button starts production.
            Assert.True(RunUntil(() => Popups.Shown != null && !(Popups.Shown is ChooseProductionNotification), 60, 0.1f));
            Popups.Click(0);
            Assert.Equal(wood - 2, inventory.GetProductCount("wood"));

            CollectByFinishPin();
            // One bench gives 11 here and two give 12 in the next test, so the data holds 10
            // benches at the start.
            Assert.Equal(11, inventory.GetProductCount("bench"));
        }

        /// <summary>
        /// Two benches made at once, finished with every slot full (the warehouse's wood dragged onto
        /// the free one): the inventory full popup asks room for both, and once a bar slot dragged
        /// onto its slot trash makes it, Confirm collects both.
        /// </summary>
        [Fact]
        public void Two_benches_finished_into_a_full_inventory_are_both_collected_once_the_popup_makes_room()
        {
            var workshop = StartWorkshop();
            var inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            // This slot is empty and has no categories, so it accepts any item; once the warehouse
            // item fills it, no inventory slot is left free.
            var free = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().First(s => s.Slot.Item == null && !s.Slot.Categories.Any());
            WindowViews.ClickMenu("Warehouse");
            var warehouse = WindowViews.Shown<WarehouseWindow>();
            Drag.Onto(warehouse.GetComponentsInChildren<WarehouseSlotViewModel>().First(s => s.Slot != null && s.Slot.Item != null), free);
            WindowViews.Click(warehouse, "CloseButton");
            Tap.Press(Tap.On(workshop), "produktionsfenster");
            var window = Shown<ProductionWindow>();
            Assert.True(RunUntil(() => window.SlotOverview.GetComponentsInChildren<ProductionSlotViewModel>().Any(s => s.Slot != null), 10, 0.1f));
            Click(window, "Slots/Page1/ProductionSlot(Clone)");
            window.ProductSelection.GetComponentsInChildren<ProductConversionViewModel>().Single(c => c.ProductConversion != null).GetComponent<Button>().onClick.Invoke();
            // One press raises the amount so that two benches are made at once.
            Popups.Click("AmountPager/Increase");
            Popups.Click("BuyButton");
            Assert.True(RunUntil(() => Popups.Shown != null && !(Popups.Shown is ChooseProductionNotification), 60, 0.1f));
            Popups.Click(0);

            CollectByFinishPin();
            // The start's news or advert can open during the long wait and cover the popup, so
            // each round closes it before checking.
            Assert.True(RunUntil(() => { Popups.CloseNews(); return Popups.Shown is InventoryFullNotification; }, 60, 0.1f));
            Drag.Onto(free, Popups.Shown.transform.Find("SlotTrash"));
            // Confirm stays disabled until the trash has made room for both benches.
            Assert.True(RunUntil(() => ((InventoryFullNotification)Popups.Shown).ConfirmSelectionButton.interactable, 60, 0.1f));
            Popups.Click("ConfirmSelectionButton");

            // 10 held + 2 made = 12.
            Assert.Equal(12, inventory.GetProductCount("bench"));
        }

        /// <summary>Starts the game and returns the park's workshop.</summary>
        private GameEntity StartWorkshop()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            // Single fails unless the park has exactly one production building.
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS)
                .Single(b => b.HasModule<ProductionEntityModule>());
        }

        /// <summary>Waits for the finished production's pin and taps it.</summary>
        private void CollectByFinishPin()
        {
            // Only active finish_production pins count, so hidden pin objects are skipped.
            System.Func<Pin> finished = () => Object.FindObjectsOfType<Pin>().FirstOrDefault(p => p.PinType == "finish_production" && p.gameObject.activeInHierarchy);
            // The larger budget of 1500 gives the production time to finish.
            Assert.True(RunUntil(() => finished() != null, 1500));
            finished().GetComponent<Button>().onClick.Invoke();
        }
    }
}
