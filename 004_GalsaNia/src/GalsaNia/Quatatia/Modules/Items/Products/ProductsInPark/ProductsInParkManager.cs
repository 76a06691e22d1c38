/*
 * Keeps the product views lying in the park in step with the park data. Products arrive from park
 * load, park switch and drop messages and pass through the private DropProduct. That method either
 * adds the amount to an existing view with the same product id on the same cell, or instantiates a
 * new prefab view and, for newly dropped products, adds the data to the current park. Simulation
 * ticks remove decayed products, from the views and data of the current park or from the data of
 * other instances of the matching type. A click on a product view collects every product on its
 * cell into the inventory, either right away or through an inventory-full popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Notifications;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Upgrades;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark
{
    public class ProductsInParkManager : MonoBehaviour, IPointerClickHandler, IProductsInParkManager
    {
        /// <summary>
        /// Single scene instance, set in Awake; a second instance makes Awake throw.
        /// </summary>
        public static ProductsInParkManager Instance;
        public GameObject ProductPrefab;
        private IInventoryManager _inventory;
        /// <summary>
        /// View components currently spawned under this object; entries passing through DropProduct
        /// with the same product id and cell are merged, not added twice.
        /// </summary>
        private List<ProductInPark> _productsInPark;
        private IProductManager _products;
        private IMessageBus _messageBus;
        private IInstanceManager _instanceManager;
        private ISoundManager _soundManager;

        public ProductsInParkManager()
        {
        }

        private void Awake()
        {
            // Only one manager may exist; the check runs before any service lookup or
            // subscription.
            if (Instance != null)
            {
                throw new Exception("more than one ProductsInParkManager in scene!");
            }

            Instance = this;

            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            _products = ServiceLocator.Instance.GetService<IProductManager>();
            _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
            // Each subscription routes one message type to a handler below: park load, dropped
            // products, collection, shutdown, park switch and simulation ticks.
            _messageBus.Subscribe<ParkMessage>(OnParkReceived);
            _messageBus.Subscribe<DropProductsMessage>(OnDropProducts);
            _messageBus.Subscribe<ProductCollectedMessage>(OnProductCollected);
            _messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeInit);
            _messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
            _messageBus.Subscribe<ParkBackendSimulationMessage>(OnSimTick);

            _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();

            _productsInPark = new List<ProductInPark>();
        }

        /// <summary>
        /// Builds a DroppedProduct and passes it to the private overload with sourceIsParkData
        /// false, so a new entry is added to the current park's data. The id comes from an existing
        /// entry with the same product id on the same cell, otherwise from forcedId, otherwise from
        /// a new MongoId. When such an entry exists, the private overload adds the amount onto that
        /// entry's product, and the returned object is not the one held in the park.
        /// </summary>
        public DroppedProduct DropProduct(string productId, int amount, int cellX, int cellY, int cellZ,
            JObject token = null, MongoId forcedId = null)
        {
            var existingEntry = FindExistingEntry(productId, amount, cellX, cellY, cellZ);
            var toRet = new DroppedProduct
            {
                Id = existingEntry != null ? existingEntry.Product.Id : forcedId != null ? forcedId : MongoId.CreateNew(),
                Amount = amount,
                ProductId = productId,
                CellX = cellX,
                CellY = cellY,
                CellZ = cellZ,
                Token = token
            };
            DropProduct(toRet, false);
            return toRet;
        }

        /// <summary>
        /// Matches by product id and cell coordinates only; the amount argument takes no part in
        /// the comparison, and the first match in list order wins.
        /// </summary>
        private ProductInPark FindExistingEntry(string productId, int amount, int cellX, int cellY, int cellZ)
        {
            foreach (var inPark in _productsInPark)
            {
                if (
                    inPark.Product.ProductId == productId && inPark.Product.CellX == cellX
                    && inPark.Product.CellY == cellY && inPark.Product.CellZ == cellZ)
                {
                    return inPark;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes decayed products reported by the backend for one park type. If the current
        /// instance has that type, each decayed product is matched to a spawned view with
        /// MaybeTheSameAs and removed through RemoveProductFromPark, which also drops it from park
        /// data; unmatched ones are only logged. Otherwise the products are removed from the park
        /// data of every instance of that type.
        /// </summary>
        private void DecayProducts(List<DroppedProduct> products, InstanceType parkType)
        {
            if (products != null)
            {
                // Matches are collected first and removed after the loops, because
                // RemoveProductFromPark modifies _productsInPark, which the inner loop enumerates.
                var decayedIns = new List<ProductInPark>();
                var logBuilder = new List<DroppedProduct>();
                if (_instanceManager.Current.Type == parkType)
                {
                    foreach (var decayedProdOutPark in products)
                    {
                        var found = false;
                        foreach (var inPark in _productsInPark)
                        {
                            if (decayedProdOutPark.MaybeTheSameAs(inPark.Product))
                            {
                                decayedIns.Add(inPark);
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            logBuilder.Add(decayedProdOutPark);
                        }
                    }

                    if (logBuilder.Count > 0)
                    {
                        foreach (var item in logBuilder)
                        {
                            Logger.Log("Decayed product not found: " + item);
                        }
                    }

                    foreach (var each in decayedIns)
                    {
                        RemoveProductFromPark(each);
                    }
                }
                else
                {
                    var otherInstances = _instanceManager.Instances;
                    foreach (var instance in otherInstances)
                    {
                        if (instance.Type == parkType)
                        {
                            foreach (var lost in products)
                            {
                                // Copied into a local so the lambda captures this iteration's
                                // product.
                                var removeProduct = lost;
                                instance.ParkManager.ParkData.ProductsInPark.RemoveAll(e => e.MaybeTheSameAs(removeProduct));
                            }
                        }
                    }
                }
            }
        }

        private void OnSimTick(ParkBackendSimulationMessage obj)
        {
            // Nothing happens when the tick carries no decay data; the Main and Daily lists are
            // each checked for null inside DecayProducts.
            if (obj.Simulation.DecayedProducts != null)
            {
                DecayProducts(obj.Simulation.DecayedProducts.Main, InstanceType.Main);
                DecayProducts(obj.Simulation.DecayedProducts.Daily, InstanceType.Daily);
            }
        }

        private void OnParkSwitched(ParkSwitchedMessage msg)
        {
            // Old views are destroyed before spawning, so nothing stacks across parks;
            // sourceIsParkData is true because these entries already live in the new park's data.
            ClearProducts();
            SpawnProducts(msg.New.ParkManager.ParkData.ProductsInPark, true);
        }

        private void OnDeInit(DeInitializeApplicationMessage msg)
        {
            ClearProducts();
        }

        /// <summary>
        /// Destroys all views and empties the list but leaves park data untouched.
        /// </summary>
        private void ClearProducts()
        {
            foreach (var prod in _productsInPark)
            {
                prod.Remove();
            }

            _productsInPark.Clear();
        }

        private void OnParkReceived(ParkMessage msg)
        {
            // Loaded entries are spawned without being added to the park data again.
            SpawnProducts(msg.Park.ProductsInPark, true);
        }

        private void OnDropProducts(DropProductsMessage msg)
        {
            // Dropped products are new, so they are also appended to the current park's data.
            SpawnProducts(msg.Products);
        }

        private void SpawnProducts(IEnumerable<DroppedProduct> products, bool sourceIsParkData = false)
        {
            foreach (var product in products)
            {
                DropProduct(product, sourceIsParkData);
            }
        }

        /// <summary>
        /// Removes the product from the current park's data by reference, takes it off the view
        /// list and removes its view. A null argument does nothing, which OnProductCollected relies
        /// on when no view should go.
        /// </summary>
        public void RemoveProductFromPark(ProductInPark toRemove)
        {
            if (toRemove != null)
            {
                _instanceManager.Current.ParkManager.ParkData.ProductsInPark.RemoveAll(e => e == toRemove.Product);
                _productsInPark.Remove(toRemove);
                toRemove.Remove();
            }
        }

        /// <summary>
        /// The message's product is matched by reference. A product at zero or less is removed; one
        /// with amount left only has its view refreshed.
        /// </summary>
        private void OnProductCollected(ProductCollectedMessage msg)
        {
            ProductInPark removeThis = null;
            foreach (var productInPark in _productsInPark)
            {
                if (productInPark.Product == msg.Product)
                {
                    if (productInPark.Product.Amount <= 0)
                    {
                        removeThis = productInPark;
                    }
                    else
                    {
                        productInPark.Refresh();
                    }

                    break;
                }
            }

            RemoveProductFromPark(removeThis);
        }

        /// <summary>
        /// Same product id on the same cell stacks: the amounts add up and the existing view
        /// refreshes, while the incoming object is neither stored nor added to park data. For
        /// example, dropping 3 of a product onto a cell already holding 2 of it leaves one view
        /// showing 5.
        /// </summary>
        private void DropProduct(DroppedProduct product, bool sourceIsParkData)
        {
            // stack with existing product
            foreach (var existing in _productsInPark)
            {
                if (existing.Product.ProductId == product.ProductId && existing.Product.CellX == product.CellX
                    && existing.Product.CellY == product.CellY && existing.Product.CellZ == product.CellZ
                )
                {
                    existing.Product.Amount += product.Amount;
                    existing.Refresh();
                    return;
                }
            }

            // Entries that come from park data are already stored there; adding them would list
            // them twice.
            if (!sourceIsParkData)
            {
                _instanceManager.Current.ParkManager.ParkData.ProductsInPark.Add(product);
            }

            var entryRoot = (GameObject) Instantiate(ProductPrefab);

            // Parented under this manager with worldPositionStays false, so the prefab's local
            // transform values are kept.
            entryRoot.transform.SetParent(transform, false);

            var newInPark = entryRoot.GetComponent<ProductInPark>();
            newInPark.Product = product;

            _productsInPark.Add(newInPark);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.pointerEnter != null)
            {
                // The entered object or any of its ancestors may carry the ProductInPark
                // component.
                var productInPark = eventData.pointerEnter.GetComponentInParent<ProductInPark>();
                if (productInPark != null)
                {
                    CollectProductsInPark(productInPark.Product.Cell, true);
                }
            }
        }

        /// <summary>
        /// Collects every product on a cell in two passes. First, each product that fits wholly
        /// into existing stacks through GetFittingStacks (nextCount 0 means nothing is left over)
        /// is collected by one command, and the slot ids it uses go into the used list passed to
        /// later calls. The rest go to GetFittingSlots: a single remaining product with at least
        /// one fitting slot is collected at once; otherwise an inventory-full popup receives the
        /// prepared command.
        /// </summary>
        private void CollectProductsInPark(Core.Game.Cell cell, bool showInventoryFullPopup)
        {
            var productsOnCell = new Dictionary<DroppedProduct, ProductToAdd>();
            // Cell equality selects all products on the clicked cell, whatever their product id.
            foreach (var product in _productsInPark.Where(p => p.Product.Cell == cell))
            {
                var productTempl = _products.GetTemplate(product.Product.ProductId);
                var productToAdd = new ProductToAdd
                {
                    Product = productTempl,
                    Count = product.Product.Amount,
                    Token = product.Product.Token,
                    ProductId = product.Product.ProductId
                };
                productsOnCell.Add(product.Product, productToAdd);
            }

            List<DroppedProduct> productsFit = new List<DroppedProduct>();
            // must update stacks which are already in use
            List<MongoId> used = new List<MongoId>();
            List<InventorySlotUpdateInfo> existingStacks = new List<InventorySlotUpdateInfo>();
            foreach (var proToAdd in productsOnCell)
            {
                int nextCount;
                var toAdd = _inventory.GetFittingStacks(proToAdd.Value, out nextCount, used);
                // Products that fit only partly are left for the second pass, and their stacks are
                // not recorded in used.
                if (nextCount == 0)
                {
                    productsFit.Add(proToAdd.Key);
                    foreach (var slot in toAdd)
                    {
                        used.Add(slot.Slot.Id);
                        existingStacks.Add(slot);
                    }
                }
            }

            // Removed after the loop, because the dictionary can't change while it is being
            // enumerated.
            foreach (var product in productsFit)
            {
                productsOnCell.Remove(product);
            }

            if (existingStacks.Count > 0)
            {
                var cmd = new CollectProductInParkCommand(existingStacks, productsFit, cell, _soundManager);
                cmd.Execute();
            }

            // check if enough space for the products which didn't fit in existing stack (e.g. with existing stacks, empty slots, etc.)
            if (productsOnCell.Count == 0)
            {
                return; // no need to check the empty ones
            }

            var toAddItems = _inventory.GetFittingSlots(productsOnCell.Values);

            var collectCmd = new CollectProductInParkCommand(toAddItems, productsOnCell.Keys, cell, _soundManager);
            // Example: with products A and B on a cell, if A fits into existing stacks it is
            // collected above and B remains alone; B is collected here if any slot fits, and with
            // two or more leftovers the popup is shown.
            if (productsOnCell.Count == 1 && toAddItems.Count() > 0)
            {
                collectCmd.Execute();
            }
            else
            {
                // The popup data carries the leftover products and the prepared command together
                // with the localized texts.
                var notificationData = new InventoryFullNotificationData
                {
                    ProductsToAdd = productsOnCell.Values,
                    CommandToExecute = collectCmd,
                    Title = Loca.Get("popup_collect_product_in_park_title"),
                    Content = Loca.Get("popup_collect_product_in_park_text")
                };
                _messageBus.Publish(
                    new ShowPopupMessage(this,
                        new NotificationConfig(typeof(InventoryFullNotification), new NotificationButton[0], notificationData)));
            }
        }
    }
}
