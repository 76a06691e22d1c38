// Stands in for Unity IAP: the product kinds and the answers a store gives.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable = 1,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable = 2,
        UserCancelled,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Pending = 1
    }
}
