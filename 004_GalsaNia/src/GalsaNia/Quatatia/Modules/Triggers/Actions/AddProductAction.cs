/*
 * Gives the player a configured amount of one product. The items go straight into fitting
 * inventory slots or, when none fit, into a mailbox message as an attachment. For each slot,
 * Execute places the items, plays a collect effect, raises the product and category collected
 * statistics and records the slot update. AddParams later reports either those updates or the
 * mail's id, type and sender, so Execute must run first. Actions run with the same
 * globalActionParams share its slot blacklist and its mail, so several rewards can end up in one
 * mail.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ToolTip;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Modules.Mailbox.Scripts;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Triggers.Actions.Generation;
using GalsaNia.Quatatia.Modules.Triggers.Actions.ToolTip;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using Alvario.Modules.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class AddProductAction : VOAction, IVisualizableAction
    {
        private IProductTemplate _product;

        /// <summary>
        /// Result of the last Execute; AddParams checks it again to choose between the slot report
        /// and the mail report.
        /// </summary>
        private IEnumerable<InventorySlotUpdateInfo> _slots;

        [ExcelField("products", "identifier")]
        [TypeConverter(typeof (ExcelFieldConverter))]
        public string product_id
        {
            get;
            set;
        }

        public int amount
        {
            get;
            set;
        }

        /// <summary>
        /// Set only when slots were found; holds each slot's id, product id and added amount for
        /// the backend.
        /// </summary>
        private List<InventorySlotUpdateData> _slotUpdates;

        /// <summary>
        /// Set only when the items went to the mailbox; AddParams then reads its id, type and
        /// sender.
        /// </summary>
        private IMail _mail;

        [JsonProperty("featured")]
        [DefaultValue(false)]
        [Description("Featured actions receive a special highlight in the UI.")]
        public FeaturedType Featured { get; set; }

        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            IInventoryManager inventory = ServiceLocator.Instance.GetService<IInventoryManager>();

            List<MongoId> blacklist = null;
            // A blacklist left by earlier actions in the same params is passed on to
            // GetFittingSlots. The as-cast leaves it null when the entry is not a List<MongoId>.
            if (globalActionParams.ContainsKey(GlobalActionParam.Blacklist))
            {
                blacklist = globalActionParams[GlobalActionParam.Blacklist] as List<MongoId>;
            }

            _slots = inventory.GetFittingSlots(Product, amount, blacklist);
            // A null or empty result means nothing fits, and the whole amount goes to the mailbox
            // rather than being split between inventory and mail.
            if (_slots != null && _slots.Count() > 0)
            {
                _slotUpdates = new List<InventorySlotUpdateData>();
                foreach (InventorySlotUpdateInfo slotInfo in _slots)
                {
                    inventory.AddItemToSlot(slotInfo.Slot, slotInfo.ProductId, slotInfo.Amount);

                    // add slot update for redemption info
                    _slotUpdates.Add(
                        new InventorySlotUpdateData() {Amount = slotInfo.Amount, SlotId = slotInfo.Slot.Id, ProductId = slotInfo.ProductId});
                    
                    // spawn effect at it's position
                    Vector2 from = WorldGUIUtils.World2UIPosition(PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
                    CollectEffect effect = new CollectEffect(ProductUtils.GetProductImageSprite(
                        ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(slotInfo.ProductId)), from,
                        InventoryWidget.Instance.GetSlotPosition(slotInfo.Slot), slotInfo.Amount);

                    ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EffectMessage(this, effect));

                    // increase statistic
                    ServiceLocator.Instance.GetService<IStatistics>().IncrementStat(StatisticTypes.getProductCollectedField(slotInfo.ProductId, ParkType.Main), slotInfo.Amount);
                    foreach (var category in Product.Categories)
                    {
                        ServiceLocator.Instance.GetService<IStatistics>().IncrementStat(StatisticTypes.getCategoryCollectedField(category), slotInfo.Amount);
                    }
                    
					// When the item in this slot has its own sub-inventory, that sub-inventory's
					// slot ids are added to the shared blacklist. The blacklist is created and
					// stored in globalActionParams if needed, so later actions with the same
					// params pass those ids to GetFittingSlots.
					if (slotInfo.Slot.Item.HasExtensionData<SubInventoryProductData>())
					{
						if (blacklist == null)
						{
							blacklist = new List<MongoId>();
							globalActionParams.Add(GlobalActionParam.Blacklist, blacklist);
						}
						blacklist.AddRange(slotInfo.Slot.Item.GetExtensionData<SubInventoryProductData>().SubInventory	.Slots.Select(s => s.Id));
					}
				}
            }
            else
            {
                SendProductsToMailBox(globalActionParams);
            }
        }

        /// <summary>
        /// Reuses a mail already stored in globalActionParams by adding one more attachment.
        /// Otherwise it creates a mail, registers it with the mailbox manager and stores it, so the
        /// first action creates the mail and later ones extend it. The effect then flies from the
        /// player to the mailbox button.
        /// </summary>
        private void SendProductsToMailBox(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            if (globalActionParams.ContainsKey(GlobalActionParam.Mail))
            {
                _mail = globalActionParams[GlobalActionParam.Mail] as IMail;
                _mail.AddAttachment(new VOProductEntry() { ProductId = product_id, Amount = amount });
            }
            else
            {
                _mail = CreateNewMail(globalActionParams);
                ServiceLocator.Instance.GetService<IMailboxManager>().AddMail(_mail);

                // save the just generated product in the global action params
                globalActionParams.Add(GlobalActionParam.Mail, _mail);
            }

            // spawn effect at it's position
            Vector2 fromMail = WorldGUIUtils.World2UIPosition(PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
            CollectEffect effectMail = new CollectEffect(ProductUtils.GetProductImageSprite(
                ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(product_id)), fromMail,
                    MailboxButton.Instance.transform.position, amount);

            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new EffectMessage(this, effectMail));
        }

        /// <summary>
        /// A task in the params gives a redeemed-task mail whose Sender is the task's provider id,
        /// or "system" when the task has no provider. Otherwise a plain system mail is built.
        /// Either way the mail starts with this action's product and amount as its only attachment.
        /// </summary>
        private IMail CreateNewMail(Dictionary<GlobalActionParam, object> globalActionParams)
        {
            if (globalActionParams.ContainsKey(GlobalActionParam.Task))
            {
                ITask t = (ITask) globalActionParams[GlobalActionParam.Task];
                string provider = t.HasProvider() ? t.ProviderId.Value : "system";
                return new VOMail(MailType.REDEEMED_TASK, "system")
                {
                    AttachedProducts = new List<VOProductEntry>() {new VOProductEntry() {ProductId = product_id, Amount = amount}},
                    Sender = provider
                };
            }
            
            return new VOMail(MailType.SYSTEM, "system")
            {
                AttachedProducts = new List<VOProductEntry>() {new VOProductEntry() {ProductId = product_id, Amount = amount}}
            };
        }

        protected override void AddParams(Dictionary<string, object> backendParams)
        {
            base.AddParams(backendParams);
            if (_slots != null && _slots.Count() > 0)
            {
                backendParams.Add("updated_slots", _slotUpdates);
            }
            else
            {
                backendParams.Add("mail_id", _mail.Id);
                backendParams.Add("mail_type", _mail.Type);
                backendParams.Add("mail_sender", _mail.Sender);
            }
        }

        /// <summary>
        /// Looked up from the product manager on first access and cached in _product, so a later
        /// change to product_id is not picked up once a template is cached.
        /// </summary>
        private IProductTemplate Product
        {
            get
            {
                if (_product == null)
                {
                    _product = ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(product_id);
                }
                return _product;
            }
        }

        #region Implementation of IAction

        [JsonIgnore]
        [Browsable(false)]
        public ActionSortValue SortValue
        {
            get { return ActionSortValue.Products; }
        }

        #endregion

        #region Implementation of IVisualizableAction

        public IToolTipConfig GetToolTipConfig(ActionToolTipTrigger trigger)
        {
            return new ProductToolTipConfig(Product, trigger);
        }

        public Sprite GetIcon()
        {
            return ProductUtils.GetProductImageSprite(product_id);
        }

        /// <summary>
        /// Example: amount 3 gives "3x".
        /// </summary>
        public string GetAmountText()
        {
            return amount + "x";
        }

        public string GetDescription()
        {
            return ProductUtils.GetDescriptionTranslation(product_id);
        }

        #endregion
    }
}
