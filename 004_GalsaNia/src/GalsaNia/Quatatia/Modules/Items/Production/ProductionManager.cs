/*
 * Service that holds the product conversion templates and turns player actions on production slots
 * into payment requests, commands or popups. Conversions arrive through the template request from
 * GetRequest. Its callback stores the list and resolves each source and result product id through
 * the product manager, so conversion lookups need that callback to have run. Start, unlock and
 * accelerate show a confirmation popup and pass the request to the payment manager only from its
 * callback. Cancel and collect run commands directly or behind a popup.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Notifications;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Production.Commands;
using GalsaNia.Quatatia.Modules.Items.Production.Payment;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Production {
    public class ProductionManager: InitializableService, IProductionManager, ITemplateRequester {
        private IProductManager _productManager;
        /// <summary>
        /// Set only by OnGetProductionsResult, and null before that callback.
        /// </summary>
        private List<VOProductConversion> _productConversions;
        private IPaymentManager _paymentManager;
        private IBalanceProvider _balance;
        private IInventoryManager _inventory;

        public ProductionManager(IMessageBus bus, IProductManager productManager, IStatistics statistic, IPaymentManager paymentManager, IBalanceProvider balance, IInventoryManager inventory) : base(bus) {
            _productManager = productManager;
            _paymentManager = paymentManager;
            _balance = balance;
            _inventory = inventory;
        }
        public override int PriorityNum {
            get { return 3; }
        }

        /// <summary>
        /// Reports the product manager as the only dependency.
        /// </summary>
        protected override IEnumerable<IInitializable> Dependencies { 
            get {
                yield return _productManager;
            }
        }

        protected override void DeInitializeSelf() { }

        protected override void InitializeSelf() {
            IsInitializedSelf = true;
        }

        /// <summary>
        /// Where is deferred, so the list is read at enumeration time. Yields an empty sequence
        /// when no conversion has this BuildingId.
        /// </summary>
        public IEnumerable<IProductConversion> GetProductConversionsForBuilding(string buildingTemplateId) {
            return _productConversions.Where(c => c.BuildingId == buildingTemplateId).Cast<IProductConversion>();
        }

        public IProductConversion GetConversion(string productConversionId) {
            return _productConversions.FirstOrDefault(c => c.Id == productConversionId);
        }

         /// <summary>
         /// Returns the first conversion with any result whose product id equals the template id,
         /// or null.
         /// </summary>
         public IProductConversion GetConversion(IProductTemplate template) {
             return _productConversions.FirstOrDefault(c => c.ProductResults.Any(p => p.Product.Id == template.Id));
         }

         /// <summary>
         /// Takes the minimum over the sources of floor(count / quantity), then caps it by the
         /// affordable amount. Example: 7 wood at 2 each gives 3, 10 stone at 5 each gives 2, and a
         /// balance that allows 4 gives 2. With no sources, only the balance limit applies.
         /// </summary>
         public int GetMaxProduction(IProductConversion conversion) {
             int maxQuantity = int.MaxValue;

             foreach (IProductConversionEntry entry in conversion.ProductSources) {
                 var count = _inventory.GetProductCount(entry.Product.Id);
                 var possibleQuantity = Mathf.FloorToInt(count / entry.Quantity);
                 maxQuantity = Mathf.Min(maxQuantity, possibleQuantity);
             }

             var availableBalance = _balance.GetMaxPossibleBuyAmount(conversion.Price);
             return Mathf.Min(maxQuantity, availableBalance);
         }

         /// <summary>
         /// Each source quantity is multiplied by quantity, so 2 wood for 3 runs asks for 6. The
         /// product manager decides which of these are missing.
         /// </summary>
         public IEnumerable<ProductCount> GetMissingProducts(IProductConversion conversion, int quantity = 1)
         {
             var sources = new List<ProductCount>();
             foreach (var entry in conversion.ProductSources) {
                 sources.Add(new ProductCount {
                         Product = entry.Product,
                         Count = entry.Quantity * quantity
                 });
             }
             return _productManager.GetMissingProducts(sources);
         }

         /// <summary>
         /// The payment request is executed only from the confirmation popup's callback.
         /// </summary>
         public void UnlockSlot(IProductionSlot slot) {
             var request = new UnlockProductionSlotRequest(slot);
             request.ShowConfirmationPopup(Loca.Get("popup_unlock_production_slot_title"), Loca.Get("popup_unlock_production_slot_content"), notification => {
                 _paymentManager.ExecuteRequest(request);
             }, "produktionsfenster");
         }

         /// <summary>
         /// The popup text and icon come from the first result product only.
         /// </summary>
         public void StartProduction(IProductConversion conversion, IProductionSlot slot, uint amount) {
             var request = new StartProductionRequest(conversion, slot, amount);
             request.ShowConfirmationPopup(Loca.Get("popup_start_production_title"), Loca.Get("popup_start_production_content", "item", conversion.ProductResults.First().Product.Translation, "amount", amount.ToString()), notification => {
                 _paymentManager.ExecuteRequest(request);
             }, conversion.ProductResults.First().Product.Skin);
         }

         /// <summary>
         /// Does nothing once the slot has no seconds remaining. The price comes from the slot,
         /// based on the "finish_production_base" buy option.
         /// </summary>
         public void AccelerateProduction(IProductionSlot slot) {
             if (slot.CompletionTime.GetRemainingSeconds() > 0) {
                 var accelerateTimeOption = _paymentManager.GetBuyOption("finish_production_base");

                 var request = new FinishProductionRequest(slot.GetAcceleratePrice(accelerateTimeOption), slot);
                 request.ShowConfirmationPopup(Loca.Get("popup_accelerate_title"), Loca.Get("popup_accelerate_production_content"), notification => {
                     _paymentManager.ExecuteRequest(request);
                 }, "produktion_fertig");
             }
         }

         /// <summary>
         /// With showConfirmation set, cancelling waits for the OK button of a text popup;
         /// otherwise it happens at once.
         /// </summary>
         public void CancelProduction(IProductionSlot slot, GameEntity building, bool showConfirmation) {
             if (showConfirmation) {
                 _bus.Publish(new ShowTextMessage(this,
                         Loca.Get("popup_cancel_production_content"),
                         Loca.Get("production_button_abort"),
                         "beenden", new[] { new NotificationButton(Loca.Get("alert_button_ok"), (n) => {
                             CancelProduction(slot, building);
                         }) }));
             } else {
                 CancelProduction(slot, building);
             }
         }


         /// <summary>
         /// The cancel command runs only while time remains, so a finished slot is left untouched.
         /// </summary>
         private void CancelProduction(IProductionSlot slot, GameEntity building) {
             if (slot.CompletionTime.GetRemainingSeconds() > 0) {
                 var command = new CancelProductionCommand(slot);
                 command.Execute();
             }
         }

         /// <summary>
         /// Needs room for the result quantity times the slot quantity. If nothing fits, the popup
         /// asks room for that many and hands its own slot plan to the retry command.
         /// </summary>
         public void CollectProduction(IProductionSlot slot, GameEntity entity, bool showIngameEffect = false) {
             // Only the first result is used. A result quantity of 3 with slot quantity 4 needs
             // room for 12.
             var productResult = slot.ProductConversion.ProductResults.First();
             var updates = _inventory.GetFittingSlots(productResult.Product, productResult.Quantity * slot.Quantity);

             // The popup's command is built with the same updates sequence that came back empty
             // here.
             if (updates.Count() > 0) {
                 var command = new CollectProductsForSlotCommand(updates, slot, entity, showIngameEffect);
                 command.Execute();
             } else {
                 var notification = new InventoryFullNotificationData() {
                         ProductsToAdd = new ProductToAdd[1] { new ProductToAdd() { Count = productResult.Quantity * slot.Quantity, Product = productResult.Product, ProductId = productResult.Product.Id } },
                         CommandToExecute = new CollectProductsForSlotCommand(updates, slot, entity, showIngameEffect)
                 };

                 _bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(Inventory.Notifications.InventoryFullNotification), new NotificationButton[0], notification)));
             }
         }

         /// <summary>
         /// Requests "getProductConversions" under "products", tied to the Productions cache table.
         /// The result is delivered to OnGetProductionsResult.
         /// </summary>
         public ITemplateRequest GetRequest() {
            return new TemplateRequest<List<VOProductConversion>>(OnGetProductionsResult, "products", "getProductConversions", DBCache.Table.Productions);
        }

        /// <summary>
        /// Replaces the whole list, then sets each Sources and Results entry's Product from its
        /// ProductId.
        /// </summary>
        private void OnGetProductionsResult(List<VOProductConversion> result, bool cached) {
            _productConversions = result;
            _productConversions.ForEach(c => {
                    c.Sources.ForEach(entry => entry.Product = _productManager.GetTemplate(entry.ProductId));
                    c.Results.ForEach(entry => entry.Product = _productManager.GetTemplate(entry.ProductId));
            });
        }
    }
}
