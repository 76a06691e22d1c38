using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Notifications;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Mailbox.Messages;
using GalsaNia.Quatatia.Modules.Mailbox.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using Newtonsoft.Json.Linq;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Mailbox
{
    /// <summary>
    /// A mail from the user data, its attachments collected with the mailbox window's collect
    /// button.
    /// </summary>
    [Collection("UnityHost")]
    public class MailboxTests : GameRun
    {
        private IMailboxManager Mailbox
        {
            get { return ServiceLocator.Instance.GetService<IMailboxManager>(); }
        }

        private IInventoryManager Inventory
        {
            get { return ServiceLocator.Instance.GetService<IInventoryManager>(); }
        }

        [Fact]
        public void Collecting_a_mails_attachments_in_the_mailbox_window_puts_them_into_the_inventory_and_closes_it()
        {
            Start(new JObject { ["product_id"] = "stone", ["amount"] = 3 });
            // As the mailbox in the park (Mailbox.OpenMailBox) opens it.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(MailboxWindow), NavigateAction.Show));
            var window = Shown<MailboxWindow>();
            Assert.Same(Mailbox.GetMails().Single(), window.MailView.Mail);
            Assert.Equal("3x", Text(window, "Mail/Attachments/Attachment(Clone)/Count"));

            Click(window, "Mail/Collect");

            Assert.Equal(3, Inventory.GetProductCount("stone"));
            Assert.False(Mailbox.UserHasMails);
            Assert.Single(Of<MailRemovedMessage>());
            Assert.Null(Shown<MailboxWindow>());
            Assert.True(RunUntil(() => Command() != null));
            Assert.Equal("5a0000000000000000000401", (string)Command()["mail_id"]);
        }

        [Fact]
        public void A_product_in_stock_tops_up_its_stack_and_the_rest_takes_a_free_slot()
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"][0]["item"] = new JObject { ["product_id"] = "wood", ["count"] = 5 };
            Start(new JObject { ["product_id"] = "wood", ["amount"] = 3 }, new JObject { ["product_id"] = "stone", ["amount"] = 2 });
            var woodSlot = Inventory.Inventory.Slots.First();

            Mailbox.CollectAttachedProducts(Mailbox.GetMails().Single());

            Assert.Equal(8, woodSlot.Item.Count);
            Assert.Equal(2, Inventory.GetProductCount("stone"));
            Assert.False(Mailbox.UserHasMails);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Count(c => (string)c["command_name"] == "collectAttachedProducts") == 2));
        }

        [Fact]
        public void What_no_slot_takes_waits_in_the_mail_behind_the_inventory_full_popup()
        {
            Start(new JObject { ["product_id"] = "stone", ["amount"] = 99 * 9 });
            var mail = Mailbox.GetMails().Single();

            Mailbox.CollectAttachedProducts(mail);

            Assert.IsType<InventoryFullNotificationData>(Of<ShowPopupMessage>().Single().Data);
            Assert.Equal(0, Inventory.GetProductCount("stone"));
            Assert.True(Mailbox.UserHasMails);
        }

        /// <summary>Starts the game with a system mail carrying the given attachments.</summary>
        private void Start(params JObject[] attachments)
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["mails"] = new JArray(new JObject
            {
                ["_id"] = "5a0000000000000000000401", ["type"] = "system", ["date"] = 1700000000, ["sender"] = "system",
                ["attached_products"] = new JArray(attachments),
            });
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            _published.Clear();
        }

        private JObject Command()
        {
            return _host.Server.ExecutedCommands.FirstOrDefault(c => (string)c["command_name"] == "collectAttachedProducts");
        }
    }
}
