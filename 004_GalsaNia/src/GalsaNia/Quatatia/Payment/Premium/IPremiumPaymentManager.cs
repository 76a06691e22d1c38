/*
 * Premium store lookup that lists VOPaymentConfig entries or fetches one by id, and gets a
 * UnityEngine.Purchasing Product by package id.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Alvario.Modules.Payment;

namespace GalsaNia.Quatatia.Payment.Premium
{
    public interface IPremiumPaymentManager
    {
        List<VOPaymentConfig> GetPaymentConfigs();
        VOPaymentConfig GetPaymentConfig(string id);
        Product GetProductInfo(string packageId);
    }
}
