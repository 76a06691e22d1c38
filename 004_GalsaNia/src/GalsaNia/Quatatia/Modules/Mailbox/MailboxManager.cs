/*
 * Keeps the player's mails in memory and reports changes over the message bus. The list is filled
 * when user data arrives, and each add, removal or initialization publishes a message with the
 * current mail state. Collecting attachments first tops up existing inventory stacks and then
 * places leftovers in free slots. Each step runs a CollectAttachedProductsCommand that deducts
 * what it placed from the mail. If no slot fits the leftovers, an inventory-full popup is shown
 * instead.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Mailbox.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.User.Messages;
using System.Linq;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mailbox.Commands;
using GalsaNia.Quatatia.Modules.Mailbox.Scripts;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Mailbox {
	public class MailboxManager : InitializableService, IMailboxManager {

		/// <summary>
		/// Null until UserDataReceivedMessage arrives, so UserHasMails, AddMail and RemoveMail
		/// depend on that message coming first.
		/// </summary>
		private List<IMail> _mails;

		private readonly IInventoryManager _inventory;
		private Scripts.Mailbox _mailbox;

		public MailboxManager(IMessageBus messageBus, IInventoryManager inventory) : base(messageBus) {
			messageBus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
			_inventory = inventory;
		}

		public Scripts.Mailbox MailBox {
			get { return _mailbox; }
			// A non-null mailbox announces the current mail state so listeners refresh; assigning
			// null publishes nothing.
			set {
				_mailbox = value;
				if (_mailbox != null) {
					_bus.Publish(new MailInitMessage(this));
				}
			}
		}

		#region INITIALIZABLE

		protected override void InitializeSelf () {
			IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf () {
		}

		#endregion

		#region IMailboxManager implementation

		public Boolean UserHasMails {
			get { return _mails.Count > 0; }
		}

		public IEnumerable<IMail> GetMails () {
			return _mails;
		}

		public void AddMail (IMail mail) {
			_mails.Add(mail);
			_bus.Publish(new MailAddedMessage(this));

			_bus.Publish(new ShowFadingTextMessage(this, Loca.Get("fading_text_new_mail"), 4.0f, 0.5f));
		}

        public void RemoveMail (IMail mail) {
            _mails.Remove(mail);
            _bus.Publish(new MailRemovedMessage(this));

            // Closes the mailbox window once the last mail is gone.
            if (!UserHasMails)
                _bus.Publish(new Navigate(this, typeof(Scripts.MailboxWindow), NavigateAction.Close, WindowMode.ShowOverlay));
        }

		public void CollectAttachedProducts (IMail mail) {

			var addList = new List<ProductToAdd>();
			foreach (VOProductEntry productEntry in mail.AttachedProducts) {
				addList.Add(new ProductToAdd { Product = productEntry.ProductTemplate, Count= productEntry.Amount,ProductId = productEntry.ProductId});
			}

			// Stacks chosen for earlier products are excluded, so two products are not routed into
			// one stack.
			var alreadyUsedStacks = new List<MongoId>();
			var infos = new List<InventorySlotUpdateInfo>();
			var notAddedInfos = new List<ProductToAdd>();

			foreach (ProductToAdd p in addList) {
				var remaining = 0;
				var fittingSlots = _inventory.GetFittingStacks( p, out remaining, alreadyUsedStacks );

				infos.AddRange( fittingSlots );
				foreach (InventorySlotUpdateInfo inf in fittingSlots) {
					alreadyUsedStacks.Add(inf.Slot.Id);
				}

				// A zero remainder means stacks took the whole amount, so the product is dropped
				// from the free-slot list. Example: 10 attached, stacks take 6, so Count becomes 4
				// for GetFittingSlots.
				if (remaining == 0) {
					notAddedInfos.Add(p);
				}

				p.Count = remaining;
			}

			foreach (var p in notAddedInfos) {
				addList.Remove(p);
			}

			// Stack updates run first; that command deducts their amounts from the mail and may
			// already remove it.
			if (infos.Count > 0) {
				// Already got stacks => add to them
				var stackCommand = new CollectAttachedProductsCommand (infos, mail);
				stackCommand.Execute ();
			}

			if (addList.Count == 0) {
				return;
			}

			var result = _inventory.GetFittingSlots(addList, false);
			if (result.Count() > 0) {
				var command = new CollectAttachedProductsCommand (result, mail);
				command.Execute ();
			} else {
				// The popup receives the leftover products and a command built on the same slot
				// result.
				var notificationData = new Inventory.Notifications.InventoryFullNotificationData {
					ProductsToAdd = addList,
					CommandToExecute = new CollectAttachedProductsCommand(result, mail)
				};

				_bus.Publish(new ShowPopupMessage(this,
					new NotificationConfig(typeof (Inventory.Notifications.InventoryFullNotification), new NotificationButton[0], notificationData)));
			}
		}

		#endregion

		private void OnUserReceived (UserDataReceivedMessage msg) {
			_mails = msg.UserData.Mails.Cast<IMail>().ToList();
			_bus.Publish(new MailInitMessage(this));
		}
	}
}
