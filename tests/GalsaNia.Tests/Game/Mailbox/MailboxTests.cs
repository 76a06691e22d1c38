/*
 * Drives the mailbox through the running game. Each test calls Start to wait for the first park
 * simulation command and clear the published messages, then opens the mailbox window by tapping
 * the mailbox or its pin and presses the collect button. Results are read from the inventory
 * manager, the mailbox manager's mail list, the published messages and the commands the test
 * server recorded. Mail and Command look up a mail by id and the first collect command, and
 * Collect takes a selected mail into the inventory full popup and returns that popup.
 */
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Notifications;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Mailbox.Messages;
using GalsaNia.Quatatia.Modules.Mailbox.Scripts;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Tests.Game.World;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Mailbox
{
    /// <summary>
    /// The user data's mails (3 stones; 3 wood and 2 stones; 891 stones), their attachments
    /// collected with the mailbox window's collect button. The inventory holds 5 stones, 97 wood
    /// and one free slot.
    /// </summary>
    [Collection("UnityHost")]
    public class MailboxTests : GameRun
    {
        /// <summary>
        /// Resolved from the service locator on every access rather than kept in a field.
        /// </summary>
        private IMailboxManager Mailbox
        {
            get { return ServiceLocator.Instance.GetService<IMailboxManager>(); }
        }

        private IInventoryManager Inventory
        {
            get { return ServiceLocator.Instance.GetService<IInventoryManager>(); }
        }

        [Fact]
        public void Collecting_a_mails_attachments_in_the_mailbox_window_puts_them_into_the_inventory_and_removes_the_mail()
        {
            Start();
            var mail = Mail("5a0000000000000000000b01");
            // A tap on the mailbox in the park (an atmo object of the Village world).
            ContextMenus.Tap.At(UnityEngine.Object.FindObjectOfType<Quatatia.Modules.Mailbox.Scripts.Mailbox>());
            var window = Shown<MailboxWindow>();
            Assert.Same(mail, window.MailView.Mail);
            Assert.Equal("3x", Text(window, "Mail/Attachments/Attachment(Clone)/Count"));

            Click(window, "Mail/Collect");

            // The inventory's 5 stones plus the mail's 3 give 8.
            Assert.Equal(8, Inventory.GetProductCount("stone"));
            Assert.DoesNotContain(mail, Mailbox.GetMails());
            // Single holds because Start cleared the published messages, so only this collection's
            // removal is counted.
            Assert.Single(Of<MailRemovedMessage>());
            // The server command is recorded after the local change, so the test runs frames until
            // it appears.
            Assert.True(RunUntil(() => Command() != null));
            Assert.Equal("5a0000000000000000000b01", (string)Command()["mail_id"]);
        }

        [Fact]
        public void A_product_in_stock_tops_up_its_stack_and_the_rest_takes_a_free_slot()
        {
            Start();
            var woodSlot = Inventory.GetSlotForProduct("wood");
            var mail = Mail("5a0000000000000000000b02");
            ContextMenus.Tap.At(UnityEngine.Object.FindObjectOfType<Quatatia.Modules.Mailbox.Scripts.Mailbox>());
            var window = Shown<MailboxWindow>();
            // The window first shows another mail, so this mail's toggle is switched on before
            // pressing collect.
            window.GetComponentsInChildren<MailSelectionViewModel>().Single(m => m.Mail == mail).Toggle.isOn = true;

            Click(window, "Mail/Collect");

            // Of the mail's 3 wood, 2 top the 97 stack up to 99 and the remaining 1 goes into the
            // free slot.
            Assert.Equal(99, woodSlot.Item.Count);
            Assert.Equal(1, Inventory.Inventory.Slots.Single(s => s.Item != null && s.Item.ProductId == "wood" && s != woodSlot).Item.Count);
            // 5 stones plus the mail's 2 give 7.
            Assert.Equal(7, Inventory.GetProductCount("stone"));
            Assert.DoesNotContain(mail, Mailbox.GetMails());
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Count(c => (string)c["command_name"] == "collectAttachedProducts") == 2));
        }

        /// <summary>
        /// With every slot full (the warehouse's wood dragged onto the free one), what no slot takes
        /// waits in the mail behind the inventory full popup. Its incoming product dragged onto its
        /// trash lets Confirm close it; next time a bar slot dragged onto the slot trash makes room.
        /// </summary>
        [Fact]
        public void What_no_slot_takes_waits_in_the_mail_behind_the_inventory_full_popup_until_its_trash_makes_room()
        {
            Start();
            // A free slot with no categories, so it is not kept for a particular kind of product.
            var free = InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().First(s => s.Slot.Item == null && !s.Slot.Categories.Any());
            WindowViews.ClickMenu("Warehouse");
            var warehouse = WindowViews.Shown<WarehouseWindow>();
            // Moving the warehouse item into that slot leaves no empty slot for the mail's
            // attachments.
            Drag.Onto(warehouse.GetComponentsInChildren<WarehouseSlotViewModel>().First(s => s.Slot != null && s.Slot.Item != null), free);
            WindowViews.Click(warehouse, "CloseButton");
            ContextMenus.Tap.At(UnityEngine.Object.FindObjectOfType<Quatatia.Modules.Mailbox.Scripts.Mailbox>());
            var popup = Collect("5a0000000000000000000b03");
            // The stone stack is topped up from 5 to 99, which takes 94 of the 891 and leaves 797
            // that no slot can take.
            Assert.Equal(99, Inventory.GetProductCount("stone"));
            // Confirm stays disabled while the incoming product still has nowhere to go.
            Assert.False(popup.ConfirmSelectionButton.interactable);

            Drag.Onto(popup.GetComponentInChildren<ProductToAddViewModel>(), popup.transform.Find("ProductTrash"));
            Assert.True(popup.ConfirmSelectionButton.interactable);
            Popups.Click("ConfirmSelectionButton");
            Assert.True(RunUntil(() => Popups.Shown == null && Shown<MailboxWindow>() != null, 60, 0.1f));
            // The trashed remainder is not lost: the mail keeps the 797 stones.
            Assert.Equal(797, Mail("5a0000000000000000000b03").AttachedProducts.Single().Amount);

            popup = Collect("5a0000000000000000000b01");
            // Dragging the bar slot that now holds the wood onto the slot trash sends
            // removeFromInventorySlot and frees the slot for the mail's 3 stones.
            Drag.Onto(free, popup.transform.Find("SlotTrash"));
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "removeFromInventorySlot")));
            Assert.True(popup.ConfirmSelectionButton.interactable);
            Popups.Click("ConfirmSelectionButton");
            Assert.Equal(new object[] { "stone", 3 }, new object[] { (string)free.Slot.Item.ProductId, free.Slot.Item.Count });
            Assert.DoesNotContain(Mailbox.GetMails(), m => (string)m.Id == "5a0000000000000000000b01");
        }

        /// <summary>
        /// The one mail collected next to the mailbox, through its pin's window, and the mailbox
        /// walked away from: its button then has the advisor point the way again.
        /// </summary>
        [Fact]
        public void Away_from_the_mailbox_whose_last_mail_was_collected_there_its_button_has_the_advisor_point_the_way()
        {
            // The later index is removed first, so index 1 still points at the second mail. This
            // leaves only the first mail in the data the game loads.
            var mails = (JArray)_host.Server.Data["users"]["accounts"][0]["profile"]["mails"];
            mails[2].Remove();
            mails[1].Remove();
            Start();
            // A function, so the pins are searched again on each frame. Only an active mail pin
            // counts.
            System.Func<Pin> mailPin = () => Object.FindObjectsOfType<Pin>().FirstOrDefault(p => p.PinType == "mail_pin" && p.gameObject.activeInHierarchy);
            // A ground tap near the mailbox walks the player there, and the run waits until the
            // mail pin shows.
            Ground.Tap(new Vector3(18.5f, 0f, -19.5f));
            Assert.True(RunUntil(() => mailPin() != null, 600, 0.05f));
            mailPin().GetComponent<Button>().onClick.Invoke();
            Click(Shown<MailboxWindow>(), "Mail/Collect");
            Assert.Empty(Mailbox.GetMails());
            var dude = Object.FindObjectOfType<Quatatia.Dude.Dude>();
            Ground.Tap(new Vector3(16.5f, 0f, -22.5f));
            // Waits until the player stands on a node with X 16 and has stopped moving.
            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == 16 && !dude.Moving, 600, 0.05f));

            Object.FindObjectOfType<MailboxButton>().GetComponent<Button>().onClick.Invoke();

            // With no mail left and the player away from the mailbox, the button plays the
            // advisor's line.
            Assert.Equal("advisor_goto_mailbox_text", ServiceLocator.Instance.GetService<IDialogueManager>().DialoguePlayer.CurrentDialogueText.text);
        }

        /// <summary>Selects the mail in the shown mailbox window and presses its collect button; returns the inventory full popup once it shows.</summary>
        private InventoryFullNotification Collect(string id)
        {
            var window = Shown<MailboxWindow>();
            window.GetComponentsInChildren<MailSelectionViewModel>().Single(m => m.Mail == Mail(id)).Toggle.isOn = true;
            Click(window, "Mail/Collect");
            // News popups may come first, so they are closed on each frame until the inventory
            // full popup shows.
            Assert.True(RunUntil(() => { Popups.CloseNews(); return Popups.Shown is InventoryFullNotification; }, 60, 0.1f));
            return (InventoryFullNotification)Popups.Shown;
        }

        private IMail Mail(string id)
        {
            // Single throws when no mail, or more than one, has this id. Ids are compared as
            // strings.
            return Mailbox.GetMails().Single(m => (string)m.Id == id);
        }

        private void Start()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            // Clearing the published messages means that Of only sees messages from after the park
            // is up.
            _published.Clear();
        }

        private JObject Command()
        {
            // Null until a collect command is recorded. After that it is always the earliest one.
            return _host.Server.ExecutedCommands.FirstOrDefault(c => (string)c["command_name"] == "collectAttachedProducts");
        }
    }
}
