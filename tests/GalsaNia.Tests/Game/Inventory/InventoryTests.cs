/*
 * Drives the running game through its UI and then checks the client's inventory, balances and the
 * commands recorded by the host's server. The UI actions are drags between warehouse and
 * inventory-bar slot views, button clicks and popup clicks. Each test first waits in Start for
 * AllInitializedMessage. Slot views come from InventoryWidget or from the warehouse window that
 * Warehouse opens. Sent reads the latest recorded command of a name and returns null until one
 * exists, so RunUntil can wait on it.
 */
using System;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.Inventory
{
    /// <summary>
    /// The player's inventory (the data's goods, 97 wood among them, a free slot and a free slot
    /// for tools) and warehouse (one slot with 5 wood); a slot dragged onto another moves its
    /// item there.
    /// </summary>
    [Collection("UnityHost")]
    public class InventoryTests : GameRun
    {
        [Fact]
        public void Wood_dragged_from_the_warehouse_onto_an_inventory_slot_moves_there_and_is_sent_as_moveItem()
        {
            Start();
            var from = Warehouse();
            var warehouse = from.Slot;
            // First empty bar slot whose Categories is empty, so the category-restricted tools
            // slot is never chosen as the target.
            var to = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().First(s => s.Slot.Item == null && !s.Slot.Categories.Any());
            var slot = to.Slot;

            Drag.Onto(from, to);
            // The move reaches the server's command list only later, so the game is stepped until
            // moveItem shows up before anything is checked.
            Assert.True(RunUntil(() => Sent("moveItem") != null, 600, 0.1f));

            Assert.Null(warehouse.Item);
            Assert.Equal("wood", slot.Item.ProductId);
            Assert.Equal(5, slot.Item.Count);
            var sent = Sent("moveItem");
            // The command names source then target, each by slot id and slot type: the warehouse
            // slot that held the wood, then the free inventory slot.
            Assert.Equal(new[] { "5a0000000000000000000011", "Warehouse", "5a0000000000000000000028", "Inventory" },
                new[] { sent["from_slot_id"], sent["from_slot_type"], sent["to_slot_id"], sent["to_slot_type"] }.Select(t => (string)t));
        }

        /// <summary>
        /// The warehouse's 5 wood onto an inventory slot: a stack takes what fits up to the
        /// product's max stack (99); a different product swaps places.
        /// </summary>
        [Theory]
        [InlineData("wood", "wood", 99, "wood", 3)]
        [InlineData("stone", "wood", 5, "stone", 5)]
        public void Moving_onto_an_occupied_slot_tops_up_the_stack_or_swaps(string target,
            string targetAfter, int targetCountAfter, string sourceAfter, int sourceCountAfter)
        {
            // Wood case: the bar's wood stack holds 97, and 97 + 5 = 102 is over the max stack of
            // 99, so the stack stops at 99 and 3 wood stay in the warehouse. Stone case: the
            // products differ, so the 5 wood and the bar's 5 stone trade places.
            Start();
            var from = Warehouse();
            // GetSlotForProduct finds the bar slot that already holds the target product.
            var to = Bar(Inventory.GetSlotForProduct(target));

            // The slots are asserted right after the drag with no waiting, so the client applies
            // the move during the drag itself.
            Drag.Onto(from, to);

            Assert.Equal(new object[] { targetAfter, targetCountAfter, sourceAfter, sourceCountAfter },
                new object[] { to.Slot.Item.ProductId, to.Slot.Item.Count, from.Slot.Item.ProductId, from.Slot.Item.Count });
        }

        [Fact]
        public void A_slot_for_other_categories_refuses_the_item()
        {
            Start();
            var from = Warehouse();
            var warehouse = from.Slot;
            // Single also proves there is exactly one category-restricted slot; it holds the
            // watering can.
            var slot = Inventory.Inventory.Slots.Single(s => s.Categories.Any());

            Drag.Onto(from, Bar(slot));
            // The refusal shows exactly one popup.
            Assert.Single(Of<ShowPopupMessage>());
            // The condition never holds, so the game just runs its full limit, giving any stray
            // moveItem time to be recorded before the null check below.
            RunUntil(() => false, 200, 0.1f);

            Assert.Equal("watering_can", slot.Item.ProductId);
            Assert.Equal(5, warehouse.Item.Count);
            Assert.Null(Sent("moveItem"));
        }

        [Fact]
        public void A_backpack_bought_from_the_inventory_bars_expand_button_adds_its_4_slots_for_50_coins()
        {
            Start();
            // Slot count before the purchase, compared against after it.
            int slots = Inventory.GetAllSlots().Count();
            GameObject.Find("Inventory").transform.Find("ExpandInventory").GetComponent<Button>().onClick.Invoke();
            var window = UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Modules.Inventory.Scripts.InventoryExpansionWindow>();
            // Of the window's shop items only one has an item set, and that must be the backpack.
            var backpack = window.GetComponentsInChildren<GalsaNia.Quatatia.Modules.Shop.Scripts.ShopItemViewModel>().Single(i => i.Item != null);
            Assert.Equal("backpack", backpack.Item.Id);

            backpack.transform.Find("Filled").GetComponent<Button>().onClick.Invoke();
            Popups.Click("Buy");
            // Both commands must be recorded, the sub-inventory's creation and the purchase,
            // before slots and balance are compared.
            Assert.True(RunUntil(() => Sent("createdSubInventory") != null && Sent("buyItem") != null, 600, 0.1f));

            Assert.Equal(slots + 4, Inventory.GetAllSlots().Count());
            // 500 starting coins minus the backpack's 50 leaves 450.
            Assert.Equal(450u, ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Payment.IBalanceProvider>().Balance.GetBalance(GalsaNia.Quatatia.Payment.Currency.Default));
            Assert.Equal(4, ((JArray)Sent("createdSubInventory")["slot_ids"]).Count);
        }

        [Fact]
        public void A_locked_slot_of_the_inventory_bar_is_bought_for_5_diamonds()
        {
            Start();
            // First locked slot view on the bar.
            var locked = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().First(vm => vm.Slot.Locked);

            // A locked slot's button stays interactable, so its click opens the purchase popup.
            Assert.True(locked.Button.interactable);
            locked.Button.onClick.Invoke();
            // The purchase is confirmed with the popup's first button.
            Popups.Click(0);
            Assert.True(RunUntil(() => Sent("buyNextInventorySlot") != null, 600, 0.1f));

            Assert.Equal("5a0000000000000000000029", (string)Sent("buyNextInventorySlot")["slot_id"]);
            Assert.False(locked.Slot.Locked);
            // 20 starting diamonds minus the slot's 5 leaves 15.
            Assert.Equal(15u, ServiceLocator.Instance.GetService<GalsaNia.Quatatia.Payment.IBalanceProvider>().Balance.GetBalance(GalsaNia.Quatatia.Payment.Currency.Premium));
        }

        /// <summary>The one-handed equip clip's attachment event puts the axe's model into the player's hand.</summary>
        [Fact]
        public void The_axe_equipped_by_its_slots_toggle_shows_in_the_hand_and_is_taken_off_again()
        {
            Start();
            var axe = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot.Item != null && s.Slot.Item.ProductId == "tool_axe");
            var dude = UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>();
            // The hand transform is looked up only once the Dude reports Initialized.
            Assert.True(RunUntil(() => dude.Initialized));
            var hand = dude.transform.Find("RightHand");
            // A pointer click on the slot's toggle equips; Equipped and the EquippedMessage are
            // checked at once, so both are set synchronously.
            axe.Toggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            Assert.True(axe.Slot.Equipped);
            Assert.Same(axe.Slot, Of<GalsaNia.Quatatia.Modules.Items.Equipment.EquippedMessage>().Single().Slot);
            // The condition never holds, so the game runs a fixed time, long enough for the equip
            // clip to reach the event that parents the axe model under RightHand.
            RunUntil(() => false, 60, 0.05f);
            Assert.NotNull(hand.Find("tool_axe"));

            axe.Toggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            // Unequipping is not immediate, so the run waits for Equipped to drop before checking
            // the message and the hand.
            Assert.True(RunUntil(() => !axe.Slot.Equipped, 600, 0.05f));
            Assert.Same(axe.Slot, Of<GalsaNia.Quatatia.Modules.Items.Equipment.UnequippedMessage>().Single().PrevSlot);
            Assert.Null(hand.Find("tool_axe"));
        }

        /// <summary>
        /// Resolved from the ServiceLocator on every access.
        /// </summary>
        private IInventoryManager Inventory
        {
            get { return ServiceLocator.Instance.GetService<IInventoryManager>(); }
        }

        /// <summary>Opens the warehouse from the menu; returns its view of the slot with the 5 wood.</summary>
        private static WarehouseSlotViewModel Warehouse()
        {
            WindowViews.ClickMenu("Warehouse");
            // The first warehouse slot view whose slot exists and holds an item, which is the 5
            // wood.
            return WindowViews.Shown<WarehouseWindow>().GetComponentsInChildren<WarehouseSlotViewModel>().First(s => s.Slot != null && s.Slot.Item != null);
        }

        /// <summary>The inventory bar's view of the slot.</summary>
        private static InventorySlotViewModel Bar(IInventorySlot slot)
        {
            // Single throws unless exactly one bar view shows the given slot.
            return InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot == slot);
        }

        private void Start()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
        }

        private JObject Sent(string command)
        {
            // LastOrDefault returns the newest command of that name, or null if none was recorded.
            return _host.Server.ExecutedCommands.LastOrDefault(c => (string)c["command_name"] == command);
        }
    }
}
