using Alvario.Modules.Core;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Alvario.Modules.Payment
{
    /// <summary>
    /// Player id, payment url, game id and server id feed server confirmation of purchases.
    /// IsInitialized reports whether the module is ready for use.
    /// </summary>
    public interface IPaymentModule : IModule
    {
        /// <summary>
        /// Called when there was an error with the payment process. The error is provided as the message in the callback.
        /// </summary>
        event PaymentErrorCallback OnError;

        /// <summary>
        /// Called when a purchase is started. The purchase product is provided as the argument in the callback.
        /// </summary>
        event PaymentPurchaseCallback OnPurchase;

        /// <summary>
        /// Uses the parameterless PaymentCallback, unlike the purchase events, which carry a
        /// Product.
        /// </summary>
        event PaymentCallback OnPaymentInitialized;

        /// <summary>
        /// Called when a payment was successfull.
        /// </summary>
        event PaymentPurchaseCallback OnPaymentSuccessfully;

        /// <summary>
        /// Called when product was restored.
        /// </summary>
        event PaymentPurchaseCallback OnProductRestored;

        /// <summary>
        /// Called when the user canceled the payment process.
        /// </summary>
        event PaymentCallback OnUserCanceled;

        /// <summary>
        /// Returns if the module is init and ready.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Check IsInitialized to learn whether the module became ready.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Set the available payment items to the IAP system.
        /// </summary>
        void SetPaymentItems(ICollection<VOPaymentConfig> items);

        /// <summary>
        /// Returns all payment configurations available in the payment module.
        ///  </summary>
        List<VOPaymentConfig> GetPaymentConfigs();

        /// <summary>
        /// Products are looked up by the same package id that Purchase takes. As an example for the
        /// price helpers below, a 500-unit package at 4.99 gives about 0.00998 per unit and 0.998
        /// per 100 units.
        /// </summary>
        Product GetProduct(string packageId);

        /// <summary>
        /// Returns the price for the cheapest coin package. Used to calucalte the placeholder price.
        /// </summary>
        /// <returns>The coin value.</returns>
        float GetPricePerCoin();

        /// <summary>
        /// Returns the price per ingame resource unit for a given package.
        /// </summary>
        /// <returns>The price per ingame unit</returns>
        /// <param name="refItem">Refering VOPaymentConfig item.</param>
        decimal GetPricePerIngameUnit(VOPaymentConfig refItem);

        /// <summary>
        /// Returns the price per 100 units for a given package.
        /// </summary>
        /// <returns>The price per 100 units</returns>
        /// <param name="refItem">Refering VOPaymentConfig item.</param>
        decimal GetPricePer100IngameUnit(VOPaymentConfig refItem);

        /// <summary>
        /// Returns nothing; the outcome arrives through OnPaymentSuccessfully, OnUserCanceled or
        /// OnError.
        /// </summary>
        void Purchase(string packageId);
        /// <summary>
        /// Restored products are reported through OnProductRestored.
        /// </summary>
        void RestorePurchases();

        /// <summary>
        /// Sets the player identification for the payment server confirmation.
        /// </summary>
        void SetPlayerId(long playerId);

        /// <summary>
        /// Sets the payment server url.
        /// </summary>
        void SetPaymentUrl(string url);

        /// <summary>
        /// Sets the game id for the payment server confirmation.
        /// </summary>
        void SetGameId(int id);

        /// <summary>
        /// Sets the server id for the payment server confirmation.
        /// </summary>
        void SetServerId(int id);

        /// <summary>
        /// Returns the localized currency symbol.
        /// </summary>
        string GetLocalizedCurrencySymbol();

        /// <summary>
        /// Takes the Product delivered by a purchase callback and marks its transaction finished.
        /// </summary>
        void SetTransactionAsFinished(Product e);
    }
}
