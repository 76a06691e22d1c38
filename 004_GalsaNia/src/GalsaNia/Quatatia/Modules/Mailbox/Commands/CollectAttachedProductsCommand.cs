/*
 * Consumes a mail's attached products after the base collect command has run on the given slot
 * updates. For each update it subtracts the update's amount from the attachments with the same
 * product id. It then drops attachments that reached zero, and once none remain it removes the
 * whole mail through the mailbox manager.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Mailbox.Commands {
	public class CollectAttachedProductsCommand : CollectProductCommand {
		
		private IMail _mail;

		public CollectAttachedProductsCommand(
			IEnumerable<InventorySlotUpdateInfo> infos, 
			IMail mail
		) : base(infos, true) {
			_mail = mail;
		}

		public override String CommandName {
			get {return "collectAttachedProducts";}
		}

		protected override void ExecuteCommand () {
			
			base.ExecuteCommand();

			//当前邮件中，条目减为0的列表，用于结算完成后从邮件中删除条目
			var delList = new List<VOProductEntry>();

			foreach(InventorySlotUpdateInfo _info in _infos)
			{

				int neededAmount = _info.Amount;

				foreach (VOProductEntry attachment in _mail.AttachedProducts)
				{
					if (attachment.ProductId == _info.ProductId && attachment.Amount > 0)
					{
						// Draws from matching entries in list order. Example: 7 needed, held as
						// entries of 5 and 4; the first gives 5 and drops to 0, the second gives 2
						// and keeps 2.
						var takenFromEntry = Math.Min(neededAmount, attachment.Amount);
						neededAmount -= takenFromEntry;
						attachment.Amount -= takenFromEntry;
						if (attachment.Amount <= 0)
						{
							delList.Add(attachment);
						}
					}
				}
				// Throws when the matching attachments held less than the update asked for.
				if (neededAmount != 0)
				{
					throw new Exception("Something went wrong while removing products from a mail, wrong amount given ");
				}
			}
			//从邮件中删除计算完的条目
			foreach (VOProductEntry delattachment in delList)
			{
				// Removal waits until every update is processed, so the attachment list is not
				// changed while it is being enumerated.
				_mail.AttachedProducts.Remove(delattachment);
			}
			

			if (_mail.AttachedProducts.Count == 0)
			{
			    ServiceLocator.Instance.GetService<IMailboxManager>().RemoveMail(_mail);
			}



		}

		protected override void AddTransferData(Dictionary<String, object> data) {
			base.AddTransferData(data);
			// Adds the mail id to the data the base command sends.
			data.Add("mail_id", _mail.Id);
		}

		protected override void OnProductAdded(InventorySlotUpdateInfo info) {
		}
	}
}
