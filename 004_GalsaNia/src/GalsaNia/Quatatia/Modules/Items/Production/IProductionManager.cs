/*
 * Production across slots. Conversions are looked up by building template id, conversion id or
 * product template. Missing products and a maximum count are computed per conversion. Slots are
 * acted on by start, accelerate, collect, cancel and unlock calls.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Items.Production
{
    public interface IProductionManager
    {
        IEnumerable<IProductConversion> GetProductConversionsForBuilding(string buildingTemplateId);

        IProductConversion GetConversion(string productConversionId);

        IProductConversion GetConversion(IProductTemplate template);

        /// <summary>
        /// quantity defaults to 1, so a bare call checks a single run.
        /// </summary>
        IEnumerable<ProductCount> GetMissingProducts(IProductConversion conversion, int quantity = 1);

        int GetMaxProduction(IProductConversion conversion);

        /// <summary>
        /// amount is a uint, so a negative count cannot be passed, unlike the int quantity of
        /// GetMissingProducts.
        /// </summary>
        void StartProduction(IProductConversion conversion, IProductionSlot slot, uint amount);

        void CancelProduction(IProductionSlot slot, GameEntity building, bool showConfirmation);

        void AccelerateProduction(IProductionSlot slot);

        /// <summary>
        /// showIngameEffect defaults to false, whereas CancelProduction's showConfirmation has no
        /// default.
        /// </summary>
        void CollectProduction(IProductionSlot slot, GameEntity entity, bool showIngameEffect = false);

        /// <summary>
        /// Unlock the Slot via the backend.
        /// </summary>
        void UnlockSlot(IProductionSlot slot);
    }
}
