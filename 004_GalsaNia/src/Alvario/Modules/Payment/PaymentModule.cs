/*
 * Wraps Unity IAP purchasing for the module system and sends each new receipt to a payment server
 * before confirming it with the store. Callers set the item list, player, game, server and URL,
 * then call Initialize. Initialize registers the items with UnityPurchasing and starts a ten
 * second watchdog, and StoreListener forwards the store callbacks back into this class. Purchase
 * sets PurchaseInProgress; the purchase then reaches ProcessPurchase, which leaves it pending and
 * starts ServerPaymentRequest, and the store purchase is confirmed only once the server has
 * answered. Store controller, extensions and item list are static, so all instances share them and
 * they outlive scene reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Alvario.Crypto;
using Alvario.Modules.Core;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using StringReader = System.IO.StringReader;

namespace Alvario.Modules.Payment
{
    public class PaymentModule : ViewModelBehavior, IModule, IPaymentModule
    {
        /// <summary>
        /// Set only by OnInitialized. Because these are static, after a scene reload IsInitialized
        /// is already true, and Initialize then just raises OnPaymentInitialized.
        /// </summary>
        protected static IStoreController MyStoreController;
        protected static IExtensionProvider MyStoreExtensionProvider;
        /// <summary>
        /// Static list replaced by SetPaymentItems. Element 0 is the item used for GetPricePerCoin
        /// and the currency symbol.
        /// </summary>
        protected static List<VOPaymentConfig> PaymentItems;
        /// <summary>
        /// Watchdog from CheckIfInitializingFailed. Initialize, OnInitialized and
        /// OnInitializeFailed stop and clear it.
        /// </summary>
        protected IEnumerator CheckInitializedCoroutine;
        protected IEnumerator CurrentPaymentCoroutine;
        protected int GameId;
        protected StoreListener Listener;
        protected long PlayerId;
        protected int ServerId = 1;
        protected string ServerUrl;
        /// <summary>
        /// Set by Purchase before InitiatePurchase. It is cleared by SetTransactionAsFinished, by
        /// OnPurchaseFailed, or when the product is unavailable. ProcessPurchase uses it to tell a
        /// new purchase from a replayed one, and Purchase refuses a second request while it is set.
        /// </summary>
        protected bool PurchaseInProgress;

        public event PaymentPurchaseCallback OnPaymentSuccessfully;
        public event PaymentPurchaseCallback OnProductRestored;
        public event PaymentCallback OnUserCanceled;
        public event PaymentErrorCallback OnError;

        /// <summary>
        /// Raised by ProcessPurchase for both new and restored purchases; for a new one, this
        /// happens after the server request has been started.
        /// </summary>
        public event PaymentPurchaseCallback OnPurchase;
        public event PaymentCallback OnPaymentInitialized;

        /// <summary>
        /// Goes into the hash base built in ServerPaymentRequest.
        /// </summary>
        protected string SecretKey
        {
            get { return "YOUR_SECRET_KEY"; }
        }

        /// <summary>
        /// Platform code sent as payart and included in the hash. The listed Apple platforms share
        /// one value, the other listed platforms share another, and any unlisted platform gets -1.
        /// </summary>
        protected static int PaymentMethod
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXPlayer:
                        return 64;
                    case RuntimePlatform.OSXEditor:
                        return 64;
                    case RuntimePlatform.WindowsPlayer:
                        return 71;
                    case RuntimePlatform.OSXDashboardPlayer:
                        return 64;
                    case RuntimePlatform.WindowsEditor:
                        return 71;
                    case RuntimePlatform.IPhonePlayer:
                        return 64;
                    case RuntimePlatform.Android:
                        return 71;
                    case RuntimePlatform.LinuxPlayer:
                        return 71;
                    case RuntimePlatform.WebGLPlayer:
                        return 71;
                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Registers this instance with ModuleManager after the base Init has run.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ModuleManager.RegisterModule<PaymentModule>(this);
        }

        /// <summary>
        /// Creates the listener that Initialize hands to UnityPurchasing, so this has to run before
        /// Initialize.
        /// </summary>
        public void OnRegister()
        {
            Listener = new StoreListener(this);
        }

        public void OnGameInitialized()
        {
        }

        /// <summary>
        /// Drops the listener and the event subscribers. The static store handles and the item list
        /// are kept.
        /// </summary>
        public virtual void Dispose()
        {
            Listener = null;
            OnError = null;
            OnPaymentInitialized = null;
            OnPaymentSuccessfully = null;
            OnPurchase = null;
            OnUserCanceled = null;
        }

        public virtual bool IsInitialized
        {
            get { return MyStoreController != null && MyStoreExtensionProvider != null; }
        }

        public virtual bool RequestIsPending
        {
            get { return CurrentPaymentCoroutine != null; }
        }

        /// <summary>
        /// Steps run in this order. A running watchdog is stopped so only one exists. An already
        /// initialized store just reports success. A missing or empty item list goes to OnError.
        /// Otherwise each item is added to the builder, the watchdog starts, and UnityPurchasing
        /// initializes. The result arrives later through OnInitialized or OnInitializeFailed.
        /// </summary>
        public virtual void Initialize()
        {
            Debug.Log("Initializing..");

            if (CheckInitializedCoroutine != null)
            {
                StopCoroutine(CheckInitializedCoroutine);
                CheckInitializedCoroutine = null;
            }

            if (IsInitialized)
            {
                if (OnPaymentInitialized != null)
                    OnPaymentInitialized();
                return;
            }

            if (PaymentItems == null || PaymentItems.Count <= 0)
            {
                Debug.LogWarning("No payment config!");
                if (OnError != null)
                    OnError("No payment config!");
                return;
            }

            var builder =
                ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (var item in PaymentItems)
            {
                // Items without a PackageId are never registered with the store.
                if (string.IsNullOrEmpty(item.PackageId)) continue;

                builder.AddProduct(item.PackageId, item.ProductType);
            }
            // Started before UnityPurchasing.Initialize, so a store that never calls back is
            // reported after ten seconds.
            CheckInitializedCoroutine = CheckIfInitializingFailed();
            StartCoroutine(CheckInitializedCoroutine);

            try
            {
                UnityPurchasing.Initialize(Listener, builder);

            }
            catch (Exception e)
            {
                // Only an exception thrown synchronously lands here; the watchdog keeps running.
                if (OnError != null)
                    OnError(e.Message);
            }

        }

        /// <summary>
        /// Copies the collection into a new static list; a null collection makes ToList throw.
        /// </summary>
        public virtual void SetPaymentItems(ICollection<VOPaymentConfig> items)
        {
            PaymentItems = items.ToList();
        }

        /// <summary>
        /// Returns the static list even before initialization, after logging a warning.
        /// </summary>
        public virtual List<VOPaymentConfig> GetPaymentConfigs()
        {
            if (!IsInitialized)
            {
                Debug.LogWarning("Payment not yet initialized");
            }
            return PaymentItems;
        }

        public VOPaymentConfig GetPaymentConfigById(string id)
        {
            if (!IsInitialized)
            {
                Debug.LogWarning("Payment not yet initialized");
            }
            // FirstOrDefault yields null when no item has that PackageId.
            return PaymentItems.FirstOrDefault(each => each.PackageId == id);
        }

        /// <summary>
        /// Requires MyStoreController, which OnInitialized sets. WithID returns null for an unknown
        /// id, and the price helpers check for that.
        /// </summary>
        public virtual Product GetProduct(string packageId)
        {
            return MyStoreController.products.WithID(packageId);
        }

        public virtual float GetPricePerCoin()
        {
            var firstPaymentItem = GetFirstPaymentItem();
            if (firstPaymentItem == null)
                return 0;
            // Divides the first product's store price by the first item's Coins. For example, 4.99
            // / 500 = 0.00998, which Math.Round to two places turns into 0.01. A Coins value of
            // zero makes the decimal division throw.
            var value = firstPaymentItem.metadata.localizedPrice / PaymentItems[0].Coins;
            return (float)Math.Round(value, 2);
        }

        public decimal GetPricePerIngameUnit(VOPaymentConfig refItem)
        {
            var item = GetProduct(refItem.PackageId);
            if (item == null)
                return new decimal(0);

            // Price of one unit: 4.99 for 500 units gives 0.00998.
            var value = item.metadata.localizedPrice / refItem.IngameCurrency;
            return value;
        }

        public decimal GetPricePer100IngameUnit(VOPaymentConfig refItem)
        {
            var item = GetProduct(refItem.PackageId);
            if (item == null)
                return new decimal(0);

            // Dividing by one hundredth of the units gives the price of 100 units: 500 * 0.01 = 5,
            // so 4.99 / 5 = 0.998.
            var value = item.metadata.localizedPrice / ((decimal)refItem.IngameCurrency * new decimal(0.01));
            return value;
        }

        /// <summary>
        /// Checks run in this order. An uninitialized store logs and returns. PlayerId 0 throws,
        /// and the catch below logs it. A purchase already in progress is refused. The flag is then
        /// set, and cleared again only if the product is missing or not purchasable. The result
        /// returns through ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public virtual void Purchase(string packageId)
        {

            try
            {
                if (!IsInitialized)
                {
                    Debug.LogError("Purchasing item '" + packageId + "' failed! Purchasing not yet initialized!");
                    return;
                }

                if (PlayerId == 0)
                {
                    throw new InvalidOperationException("Player ID was not set! Check the module documentation for further informations!");
                }

                if (PurchaseInProgress)
                {
                    Debug.LogError("A purchase is already in process!");
                    return;
                }

                PurchaseInProgress = true;
                var product = MyStoreController.products.WithID(packageId);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asynchronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    MyStoreController.InitiatePurchase(product);

                }
                else
                {
                    Debug.LogError("Purchasing item '" + packageId + "' failed! Product not available!");
                    PurchaseInProgress = false;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Purchasing item '" + packageId + "' failed! Error: " + e);
            }

        }

        /// <summary>
        /// Works only on iPhone and macOS player builds. Replayed transactions reach
        /// ProcessPurchase with PurchaseInProgress false and are raised as OnProductRestored.
        /// </summary>
        public virtual void RestorePurchases()
        {
            if (!IsInitialized)
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = MyStoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Also stores the id in PlayerPrefs, where ServerPaymentRequest reads it back if PlayerId
        /// is 0 when it runs.
        /// </summary>
        public virtual void SetPlayerId(long playerId)
        {
            PlayerId = playerId;
            PlayerPrefs.SetString("Payment_PlayerId", PlayerId.ToString());
        }

        public void SetPaymentUrl(string url)
        {
            ServerUrl = url;
        }

        public virtual void SetGameId(int id)
        {
            GameId = id;
        }

        public virtual void SetServerId(int id)
        {
            ServerId = id;
        }

        /// <summary>
        /// Symbol for the ISO currency code of the first configured product, or empty when that
        /// product can't be found.
        /// </summary>
        public virtual string GetLocalizedCurrencySymbol()
        {
            var firstPaymentItem = GetFirstPaymentItem();
            if (firstPaymentItem == null)
                return string.Empty;
            return CurrencyList.GetSymbol(firstPaymentItem.metadata.isoCurrencyCode);
        }

        /// <summary>
        /// Reports the product's localized price and currency to Unity Analytics under the player
        /// id. It then clears PurchaseInProgress so Purchase accepts a new request.
        /// </summary>
        public void SetTransactionAsFinished(Product product)
        {
            Analytics.SetUserId(PlayerId.ToString());
            Analytics.Transaction(product.definition.id, product.metadata.localizedPrice,
                product.metadata.isoCurrencyCode);

            PurchaseInProgress = false;
        }

        #region Listener Methods

        /// <summary>
        /// Stops the watchdog so it cannot report a second failure later, then passes the reason's
        /// name to OnError.
        /// </summary>
        protected virtual void OnInitializeFailed(InitializationFailureReason error)
        {
            if (CheckInitializedCoroutine != null)
            {
                StopCoroutine(CheckInitializedCoroutine);
                CheckInitializedCoroutine = null;
            }
            Debug.LogWarning(Enum.GetName(typeof(InitializationFailureReason), error));
            if (OnError != null)
                OnError(Enum.GetName(typeof(InitializationFailureReason), error));
        }

        /// <summary>
        /// Clears the flag, records the transaction and confirms the product with the store before
        /// looking at the reason. A user cancel raises only OnUserCanceled; any other reason goes
        /// to OnError with the product id.
        /// </summary>
        private void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            PurchaseInProgress = false;
            SetTransactionAsFinished(product);

            MyStoreController.ConfirmPendingPurchase(product);

            if (reason == PurchaseFailureReason.UserCancelled)
            {
                if (OnUserCanceled != null)
                    OnUserCanceled();
                return;
            }
            if (OnError != null)
                OnError(reason.ToString("g") + " \nProductID was: " + product.definition.id);
        }

        /// <summary>
        /// Every path returns Pending, so the store keeps each transaction open until
        /// ConfirmPendingPurchase is called, which ServerPaymentRequest does once the server has
        /// answered.
        /// </summary>
        private PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            try
            {
                if (e.purchasedProduct == null)
                {
                    if (OnError != null)
                        OnError("Product purchase failed! Please contact our support team.");
                    return PurchaseProcessingResult.Pending;
                }

                // A set flag means Purchase started this transaction, so it goes to the server;
                // otherwise the store is replaying an earlier purchase.
                if (PurchaseInProgress)
                {
                    // The request is built only for a product with a non-empty id and a non-empty
                    // receipt.
                    if (e.purchasedProduct != null && e.purchasedProduct.definition != null &&
                        e.purchasedProduct.definition.id.Length > 0 &&
                        e.purchasedProduct.receipt.Length > 0)
                    {
                        CurrentPaymentCoroutine = ServerPaymentRequest(e.purchasedProduct, e.purchasedProduct.receipt);
                    }
                    // Reports an error and returns before OnPurchase when no request was built.
                    if (CurrentPaymentCoroutine == null)
                    {
                        if (OnError != null)
                            OnError("Product purchase failed! Please contact our support team.");
                        return PurchaseProcessingResult.Pending;
                    }
                    StartCoroutine(CurrentPaymentCoroutine);
                }
                else
                {
                    Debug.Log("Restoring item " + e.purchasedProduct.definition.storeSpecificId);

                    if (OnProductRestored != null)
                        OnProductRestored(e.purchasedProduct);
                }
                if (OnPurchase != null)
                    OnPurchase(e.purchasedProduct);
                return PurchaseProcessingResult.Pending;
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
                return PurchaseProcessingResult.Pending;
            }
        }

        /// <summary>
        /// Storing the static handles makes IsInitialized true. The watchdog is then stopped and
        /// OnPaymentInitialized raised.
        /// </summary>
        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {

            MyStoreController = controller;
            MyStoreExtensionProvider = extensions;

            if (CheckInitializedCoroutine != null)
            {
                StopCoroutine(CheckInitializedCoroutine);
                CheckInitializedCoroutine = null;
            }

            Debug.Log("Payment successfully initialized");
            if (OnPaymentInitialized != null)
                OnPaymentInitialized();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets the first payment item. This will be used by default for prices.
        /// </summary>
        /// <returns>The first payment item.</returns>
        protected virtual Product GetFirstPaymentItem()
        {
            // Each failure returns null, which GetPricePerCoin turns into 0 and
            // GetLocalizedCurrencySymbol into an empty string.
            if (!IsInitialized)
            {
                Debug.LogWarning("Payment not initialzed yet! Cannot return price per coin");
                return null;
            }

            if (PaymentItems == null || PaymentItems.Count == 0)
            {
                return null;
            }
            var product = GetProduct(PaymentItems[0].PackageId);
            if (product == null)
            {
                Debug.LogWarning("Product with id " + PaymentItems[0].PackageId + " not found! Cannot return price per coin");
                return null;
            }
            return product;
        }

        /// <summary>
        /// Stops the watchdog so no timeout is reported across a pause. The field stays set and is
        /// stopped again by the next Initialize or store callback.
        /// </summary>
        protected virtual void OnApplicationPause()
        {
            if (CheckInitializedCoroutine != null)
            {
                StopCoroutine(CheckInitializedCoroutine);
            }
        }

        /// <summary>
        /// Checks the if initializing failed.
        /// </summary>
        /// <returns>The if initializing failed.</returns>
        protected virtual IEnumerator CheckIfInitializingFailed()
        {
            // Adds scaled frame time each frame and ends quietly once IsInitialized turns true.
            // After ten seconds it reports AppNotKnown through OnInitializeFailed.
            float timer = 0;
            while (timer < 10.0f)
            {
                if (IsInitialized)
                    yield break;
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            OnInitializeFailed(InitializationFailureReason.AppNotKnown);
        }

        /// <summary>
        /// Sends the purchase receipt to the payment server and confirms the purchase on success.
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="shopReceipt">Receipt.</param>
        protected virtual IEnumerator ServerPaymentRequest(Product product, string shopReceipt)
        {
            var packageId = product.definition.id;
            // Random value sent as receipt_id and included in the hashed string, so each request
            // gets a different hash.
            var receiptId = CryptoHelper.GetRandomString(16);

            // Joins a fixed prefix, SecretKey, player, game, the country code, server, payment
            // method, package and receipt id in that order. The form below carries the same values
            // except the prefix and key.
            var hashBase = "YOUR_HASH_SALT" + SecretKey + PlayerId + GameId + "de" + ServerId + PaymentMethod
                           + packageId + receiptId;
            var hash = CryptoHelper.CreateMD5(hashBase);

            // Falls back to the id that SetPlayerId stored in PlayerPrefs.
            if (PlayerId == 0)
            {
                PlayerId = long.Parse(PlayerPrefs.GetString("Payment_PlayerId"));
            }

            var form = new WWWForm();
            form.AddField("user", PlayerId.ToString());
            form.AddField("game", GameId);
            form.AddField("land", "de");
            form.AddField("server", ServerId);
            form.AddField("payart", PaymentMethod);
            form.AddField("packid", packageId);
            form.AddField("hash", hash);
            form.AddField("receipt_id", receiptId);
            form.AddField("request", shopReceipt);

            Debug.Log("Contacting Alvario payment server...try #1");

            UnityWebRequest www = UnityWebRequest.Post(ServerUrl, form);
            yield return www.Send();

            var currentTry = 1;
            // Allows up to three attempts in all, five seconds apart, each posting the same form.
            // After two failed retries currentTry is 3, and the loop stops with the last error
            // still set.
            while (www.error != null && currentTry < 3)
            {
                currentTry++;

                Debug.LogError(
                    "Got a WWW error (" + www.error + ") when contacting Alvario payment server. Package for player "
                    + PlayerId + " was " + packageId + ". Requested URL was \"" + www.url + "\" . Data: user=\"" +
                    PlayerId + "\", game=\"" + GameId +
                    "\", server=\"" + ServerId + "\", payart=\"" + PaymentMethod + "\", packid=\"" + packageId +
                    "\", hash=\"" + hash + "\", receipt_id=\"" + receiptId
                    + "\", request=\"" + shopReceipt + "\". Will wait for 5 seconds and try again...next try is #" +
                    currentTry);
                yield return new WaitForSeconds(5.0f);

                www = UnityWebRequest.Post(ServerUrl, form);
                yield return www.Send();
            }

            // Throwing ends the coroutine before the response is read, so the store purchase stays
            // unconfirmed.
            if (PlayerId == 0)
            {
                throw new Exception("Player ID is zero after purchase! Payment was not credited! Package bought was: " + packageId);
            }

            Debug.Log("Alvario payment server response was " + (www.error != null ? " NOT successful." : "successful."));

            // When every attempt has failed, the purchase is not confirmed with the store and
            // stays pending.
            if (www.error != null)
            {
                Debug.LogError("Giving up. Got a WWW error (" + www.error + ") when contacting Alvario payment server. Package for player "
                    + PlayerId + " was " + packageId + ". Tried it " + currentTry + " times.");

                if (OnError != null)
                    OnError("Giving up. Got a WWW error (" + www.error + ") when contacting Alvario payment server. Package for player "
                        + PlayerId + " was " + packageId + ". Tried it " + currentTry + " times.");

                yield break;
            }

            // Only the exact body "ok" counts as success. The store purchase is then confirmed,
            // the transaction recorded and OnPaymentSuccessfully raised.
            if (string.Equals(www.downloadHandler.text, "ok"))
            {
                Debug.Log("Payment server says that the purchase was successful.");
                MyStoreController.ConfirmPendingPurchase(product);
                SetTransactionAsFinished(product);
                if (OnPaymentSuccessfully != null)
                    OnPaymentSuccessfully(product);
            }
            else
            {
                // Any other body still confirms the store purchase, closing it without raising
                // OnPaymentSuccessfully.
                MyStoreController.ConfirmPendingPurchase(product);

                Debug.LogError("Payment server responded with an error mesage: " + www.downloadHandler.text);

                if (OnError != null)
                    OnError("Payment server responded with an error mesage: " + www.downloadHandler.text);
            }
        }
        #endregion

        /// <summary>
        /// Forwards the four IStoreListener callbacks to the owning module, so the module's
        /// handlers can stay private or protected.
        /// </summary>
        protected class StoreListener : IStoreListener
        {
            readonly PaymentModule _paymentModule;
            public StoreListener(PaymentModule pm)
            {
                _paymentModule = pm;
            }

            public virtual void OnInitializeFailed(InitializationFailureReason error)
            {
                _paymentModule.OnInitializeFailed(error);
            }

            public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
            {
                return _paymentModule.ProcessPurchase(e);
            }

            public virtual void OnPurchaseFailed(Product i, PurchaseFailureReason p)
            {
                _paymentModule.OnPurchaseFailed(i, p);
            }

            public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
            {
                _paymentModule.OnInitialized(controller, extensions);
            }
        }
    }
}
