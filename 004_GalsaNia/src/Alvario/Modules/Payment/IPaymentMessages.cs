/*
 * Declares the callback types that payment events use: error text, purchased product, or no
 * argument.
 */
using UnityEngine.Purchasing;

namespace Alvario.Modules.Payment
{
    public delegate void PaymentErrorCallback(string msg);

    public delegate void PaymentPurchaseCallback(Product product);

    public delegate void PaymentCallback();
}
