/*
 * Connects convertible products to the UI and to template loading. As a template extender it
 * builds a ConvertibleProductExtension from each template's convertible_info. ConvertProduct uses
 * that rule to show a confirmation popup with the computed amounts. The popup's OK button calls
 * OnConvertConfirmed, which runs ConvertProductCommand on the same slot and announces the change
 * on the message bus. FindProductSource answers the reverse question of which template converts
 * into a given product.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Animals;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Modules.Player.Messages;
using GalsaNia.Quatatia.Modules.Collision;

namespace GalsaNia.Quatatia.Modules.Items.Products.Convertibles
{
    public class ProductConverterManager : IProductConverterManager, IProductTemplateExtender
    {
        private IProductManager _productManager;
        private IMessageBus _messageBus;
        public ProductConverterManager(IProductManager productManager, IMessageBus messageBus)
        {
            _productManager = productManager;
            _messageBus = messageBus;
            // Registers this instance with the product manager as a product info handler from
            // construction on.
            _productManager.RegisterProductInfoHandler(this);
        }

        public void ConvertProduct(IInventorySlot slot)
        {
            var product = slot.Item;
            var extensionData = product.ProductTemplate.GetExtensionData<ConvertibleProductExtension>();
            var resultTemplate = _productManager.GetTemplate(extensionData.Result);

            // With fewer units than one batch needs, no popup appears and nothing happens.
            if (product.Count >= extensionData.RequiredAmount)
            {
                // The amounts shown match what the command computes: Count 10, RequiredAmount 4
                // and ResultAmount 1 give 2 batches, an input of 8 and an output of 2.
                var possibleCount = Mathf.FloorToInt(product.Count / extensionData.RequiredAmount);
                var input = possibleCount * extensionData.RequiredAmount;
                var output = possibleCount * extensionData.ResultAmount;
                var title = Loca.Get("convert_product_popup_title", "product", product.ProductTemplate.Translation);
                var content = Loca.Get("convert_product_popup_content", "source", product.ProductTemplate.Translation,
                    "result", resultTemplate.Translation, "input", input.ToString(), "output", output.ToString());
                ConvertProductNotificationData data = new ConvertProductNotificationData
                {
                    Title = title,
                    Content = content,
                    TargetSlot = slot,
                    Icon = resultTemplate.Skin
                };
                // Any open popup is closed before the confirmation is shown.
                _messageBus.Publish(new CloseCurrentPopupMessage(this));
                // The only button is OK, and it carries OnConvertConfirmed as its callback.
                NotificationConfig conf = new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                {                
                    new NotificationButton(Loca.Get("alert_button_ok"), OnConvertConfirmed, NotificationButtonType.Blue),
                }, data);                
                _messageBus.Publish(new ShowPopupMessage(this, conf));
            }
        }

        public IProductTemplate FindProductSource(string productId)
        {
            var products = _productManager.GetTemplates();
            // Linear scan returning the first template whose conversion result is this id, or null
            // when none converts into it.
            foreach (var product in products)
            {
                var data = product.GetExtensionData<ConvertibleProductExtension>();
                if (data != null && data.Result == productId)
                {
                    return product;
                }
            }
            return null;
        }

        private void OnConvertConfirmed(INotification notification)
        {
            ConvertProductNotificationData data = (ConvertProductNotificationData)notification.GetData();
            // The command recomputes amounts from the slot's current contents, not from the
            // numbers shown in the popup.
            var convertCmd = new ConvertProductCommand(data.TargetSlot);
            convertCmd.Execute();
            _messageBus.Publish(new InventorySlotItemCombinedMessage(this, data.TargetSlot));
        }

        #region IProductTemplateExtender
        public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
        {
            // Templates without convertible_info get no extension. When it is present,
            // required_amount, result and result_amount must all exist and both amounts must parse
            // as integers, or this throws.
            if (data["convertible_info"] != null)
            {
                ConvertibleProductExtension extension = new ConvertibleProductExtension
                {
                    ProductTemplate = template,
                    RequiredAmount = int.Parse(data["convertible_info"]["required_amount"].ToString()),
                    Result = data["convertible_info"]["result"].ToString(),
                    ResultAmount = int.Parse(data["convertible_info"]["result_amount"].ToString()),
                };
                return extension;
            }

            return null;
        }

        /// <summary>
        /// Convertible data lives only on templates, so both user-product overloads return null.
        /// </summary>
        public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
        {
            return null;
        }

        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, Newtonsoft.Json.Linq.JObject token)
        {
            return null;
        }

        /// <summary>
        /// Count changes need no handling here.
        /// </summary>
        public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
        {
        }
        #endregion IProductTemplateExtender
    }
}
