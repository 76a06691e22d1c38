/*
 * Holds the product templates and the user's warehouse, and attaches extension data to templates
 * and user products through registered extenders. Templates arrive through the request built by
 * GetRequest; the response stores them, extends them unless they came from cache, and links them
 * into warehouse slots. The warehouse arrives with each user data message, which also moves the
 * warehouse's registration with the inventory manager. Templates and warehouse can arrive in
 * either order, so the linking step runs after both and acts only once both are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class ProductManager : InitializableService, IProductManager, ITemplateRequester
    {
        /// <summary>
        /// Registered extenders; each is asked in turn for extension data, and a null answer adds
        /// nothing.
        /// </summary>
        private readonly List<IProductTemplateExtender> _handler;
        private List<VOProductTemplate> _templates;
        private VOWarehouse _warehouseData;
        private IInventoryManager _inventory;
        /// <summary>
        /// True when the templates came from cache; cached templates are not extended on load or on
        /// later handler registration.
        /// </summary>
        private bool _templatesFromCache;

        public ProductManager(IMessageBus messageBus, IStatistics statistic)
            : base(messageBus)
        {
            // Created before the subscription so that a user data message, which extends warehouse
            // products through the handlers, finds the list ready.
            _handler = new List<IProductTemplateExtender>();
            _bus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
        }

        public static string PRODUCT_CURRENCY_PREMIUM = "product_currency_premium";
        public static string PRODUCT_PREMIUM_SHARD = "product_premium_shard";

        public override int PriorityNum { get { return 3; } }

        /// <summary>
        /// Builds the template request that delivers the products response to
        /// OnGetProductsResponse, with the Products cache table and a flag telling whether the data
        /// came from cache.
        /// </summary>
        public ITemplateRequest GetRequest()
        {
            return new TemplateRequest<
                GetProductsResponse>(
                OnGetProductsResponse,
                "products",
                "getProducts",
                DBCache.Table.Products);
        }

        private void OnGetProductsResponse(GetProductsResponse result, bool cached)
        {
            _templates = result.Templates;
            _templatesFromCache = cached;
            if (!cached)
            {
                // Only fresh templates are extended here; cached templates are used as they
                // arrive.
                _templates.ForEach(a => AddProductInfoData(a));
            }
            // Runs here and after user data, since either may arrive first.
            SetTemplatesInWarehouse();
        }

        protected override void DeInitializeSelf()
        {
            // Only templates are dropped; the warehouse and handlers stay, so a later template
            // response links them again.
            _templates = null;
            _templatesFromCache = false;
        }

        protected override void InitializeSelf()
        {
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            // A warehouse received before initialization is registered here; one received later is
            // registered in OnUserReceived.
            if (_warehouseData != null)
            {
                _inventory.RegisterInventoryExtension(_warehouseData);
            }
            IsInitializedSelf = true;
        }

        public IWarehouseData GetWarehouse()
        {
            return _warehouseData;
        }

        public bool HasWarehouseSpace(IEnumerable<ProductCount> productsToAdd)
        {
            int numberOfItemsToBeotained = 0;
            foreach(var i in productsToAdd)
            {
                if (i.Product.Categories.Contains(ProductCategory.ignoreWarehouseSpace))
                    continue;
                numberOfItemsToBeotained += i.Count;
            }
            return true;
        }

        public void ChangeWarehouseSpace(int amount)
        {
        }

        private void SetTemplatesInWarehouse()
        {
            // Does nothing until both warehouse and templates exist, so ProductsChangedMessage is
            // published only once both are in place.
            if(_warehouseData != null && _templates != null)
            {
                Array.ForEach(_warehouseData.Slots, delegate (VOInventorySlot slot)
                {
                    if (slot.Item != null)
                    {
                        slot.Item.ProductTemplate = GetTemplate(slot.Item.ProductId);
                    }
                });
                // Second pass over every slot; empty slots pass a null item, which the overload
                // ignores.
                Array.ForEach(_warehouseData.Slots, delegate (VOInventorySlot slot)
                {
                    AddProductInfoData(slot.Item);
                });
                _bus.Publish(new ProductsChangedMessage(this));
            }
        }

        // Increase warehouse size to maximum from last slot.
        public void CheckWarehouse()
        {
            // Example: MaxSpace 20 with 17 slots asks the inventory for 3 more warehouse slots; at
            // or above the maximum nothing is requested.
            int missingSlots = _warehouseData.MaxSpace - _warehouseData.Slots.Count();
            if(missingSlots > 0)
            {
                _inventory.IncreaseInventory(missingSlots, MoveItemCommand.SlotType.Warehouse);
            }
        }

        public void RegisterProductInfoHandler(IProductTemplateExtender handler)
        {
            // Duplicate registrations are ignored, so registering the same handler twice does not
            // add its data twice.
            if (!_handler.Contains(handler))
            {
                _handler.Add(handler);
                // A handler registered after fresh templates loaded still extends them at once, so
                // for fresh templates it does not matter whether registration comes before or
                // after loading; cached templates are skipped.
                if (_templates != null && !_templatesFromCache)
                {
                    _templates.ForEach(delegate (VOProductTemplate t)
                    {
                        t.AddExtensionData(handler.GetExtensionData(t, t.ExtensionInfoToken));
                    });
                }
            }
        }

        public IEnumerable<IProductTemplate> GetTemplates()
        {
            // Needs templates loaded; before that the list is null.
            return _templates.Cast<IProductTemplate>();
        }

        public IProductTemplate GetTemplate(string templateId)
        {
            foreach (IProductTemplate item in _templates)
            {
                if (item.Id == templateId)
                {
                    return item;
                }
            }
            return null;
        }

        public string GetModelForTemplate(string productId)
        {
            IProductTemplate template = GetTemplate(productId);
            // Products carrying tool extension data use its model name; all others use their
            // product id as the model name.
            if (template.HasExtensionData<GalsaNia.Quatatia.Modules.Items.Equipment.Tools.VOToolTemplate>())
                return template.GetExtensionData<GalsaNia.Quatatia.Modules.Items.Equipment.Tools.VOToolTemplate>().ModelName;
            return productId;
        }

        public IProductTemplate GetTemplateBySkin(string skinName)
        {
            foreach (VOProductTemplate template in _templates)
            {
                if (template.Skin == skinName)
                {
                    return template;
                }
            }
            return null;
        }

        public int GetProductCount(string templateId)
        {
            // Delegates to the inventory manager, which is only fetched in InitializeSelf.
            return _inventory.GetProductCount(templateId);
        }

        // Return the number of items missing in label to produce something.
        public IEnumerable<ProductCount> GetMissingProducts(IEnumerable<ProductCount> neededProducts)
        {
            List<ProductCount> missingProducts = new List<ProductCount>();
            foreach (ProductCount item in neededProducts)
            {
                int productCount = GetProductCount(item.Product.Id);
                // Example: needing 5 of a product with 3 stored adds an entry with count 2; with 5
                // or more stored nothing is added.
                if (productCount < item.Count)
                {
                    // Difference betwin desire and actual count in storage.
                    missingProducts.Add(new ProductCount
                    {
                        Product = item.Product,
                        Count = item.Count - productCount
                    });
                }
            }
            return missingProducts;
        }

        /// <summary>
        /// Builds a new user product for the template and lets each handler create extension data
        /// from the template and the optional token, rather than from a token stored on the
        /// product.
        /// </summary>
        public IUserProduct CreateUserProduct(string productId, JObject token = null)
        {
            // This is a VOProductTemplate!
            VOProductTemplate template = (VOProductTemplate)GetTemplate(productId);
            VOUserProduct userProduct = new VOUserProduct()
            {
                ProductId = productId,
                ProductTemplate = template
            };
            AddProductInfoData(userProduct, template, token);
            return userProduct;
        }

        // Extension of VOProductTemplate
        private void AddProductInfoData(VOProductTemplate template)
        {
            // A handler may answer null when it has nothing for this template.
            foreach (IProductTemplateExtender item in _handler)
            {
                IProductTemplateExtension extensionData = item.GetExtensionData(template, template.ExtensionInfoToken);
                if (extensionData != null)
                {
                    template.AddExtensionData(extensionData);
                }
            }
        }

        // Extension of VOUserProduct
        private void AddProductInfoData(VOUserProduct product)
        {
            // Empty warehouse slots reach here as null and are skipped.
            if (product == null)
            {
                return;
            }
            foreach (IProductTemplateExtender item in _handler)
            {
                // Uses the token stored on the product itself, unlike the three-argument overload.
                IUserProductExtension extensionData = item.GetExtensionData(product, product.ExtensionInfoToken);
                if (extensionData != null)
                {
                    product.AddExtensionData(extensionData);
                }
            }
        }

        private void AddProductInfoData(VOUserProduct product, VOProductTemplate template, JObject token)
        {
            if (product == null)
            {
                return;
            }
            foreach (IProductTemplateExtender item in _handler)
            {
                IUserProductExtension extensionData = item.GetExtensionData(product, template, token);
                if (extensionData != null)
                {
                    product.AddExtensionData(extensionData);
                }
            }
        }

        private void OnUserReceived(UserDataReceivedMessage msg)
        {
            // Moves the inventory registration from the old warehouse to the new one; when the
            // inventory manager has not yet been fetched, InitializeSelf registers the warehouse
            // instead.
            if (_warehouseData != null && _inventory != null)
            {
                _inventory.DeRegisterInventoryExtension(_warehouseData);
            }
            _warehouseData = msg.UserData.Warehouse;
            SetTemplatesInWarehouse();
            if (_inventory != null)
            {
                _inventory.RegisterInventoryExtension(_warehouseData);
            }
        }

        // Fill product with template information. For example Tool-informations
        public void InitUserProduct(VOUserProduct userProduct)
        {
            if (userProduct != null)
            {
                // An unknown product id leaves ProductTemplate null; the extenders still run.
                userProduct.ProductTemplate = GetTemplate(userProduct.ProductId);
                AddProductInfoData(userProduct);
            }
        }

        // Pay product price.
        public void ValidatePremiumResource(string name, bool any, uint count, System.Action execute)
        {
            // When any is false, execute runs at once with no popup; otherwise it runs only from
            // the popup's callback.
            if (any)
            {
                // Price shown in the popup: count units of the premium currency product.
                ProductPrice productPrice = new ProductPrice
                {
                    ProductId = PRODUCT_CURRENCY_PREMIUM,
                    Amount = count
                };
                // Ask for payment.
                NotificationConfig config = NotificationConfigBuilder.CreatePopupNotificationConfig(Loca.Get("popup_premium_resource_title"),
                    Loca.Get("popup_premium_resource_" + name, new string[2]
                    {
                    "amount",
                    count.ToString()
                    }), delegate
                    {
                        execute();
                    }, new IBasePrice[1]
                    {
                    productPrice
                    }, "berateradon", null, "alert_button_yes");
                // The popup text key is "popup_premium_resource_" followed by name, and "amount"
                // with the count is passed along for the text.
                _bus.Publish(new ShowPopupMessage(this, config));
            }
            else
            {
                execute();
            }
        }
    }
}
