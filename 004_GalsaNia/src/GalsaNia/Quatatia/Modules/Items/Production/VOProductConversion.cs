/*
 * Serializable record of one production recipe loaded with JSON.NET: which building runs it, how
 * long it takes, the XP it grants, the level and upgrade stage it needs, its price, and its source
 * and result entries. Setting Sources or Results links each entry back to this conversion.
 * ProductSources and ProductResults expose the same stored entries through the interface type.
 * LockedReason is runtime state that the selection view writes.
 */
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Items.Production
{

    [Serializable]
    public class VOProductConversion : IProductConversion
    {
        public const string ICON_NO_PRODUCTION_PLANED = "icon_missing_production";
        private IEnumerable<VOProductConversionEntry> _sources;
        private IEnumerable<VOProductConversionEntry> _results;

        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        [JsonProperty("building_id")]
        public string BuildingId { get; set; }

        /// <summary>
        /// Read as seconds per unit; the slot view multiplies it by Quantity to get the whole
        /// batch's time.
        /// </summary>
        public int Duration { get; set; }

        [JsonProperty("finish_xp")]
        public int FinishXp { get; set; }

        [JsonProperty("upgrade_stage")]
        public int UpgradeStage { get; set; }

        [JsonProperty("min_level")]
        public int MinLevel { get; set; }

        public IBasePrice Price { get; set; }

        public List<VOProductConversionEntry> Sources
        {
            // Returns a new list on each call, so changes to the returned list do not reach the
            // stored entries; assign the property to replace them.
            get { return _sources != null ? _sources.Cast<VOProductConversionEntry>().ToList() : null; }
            set
            {
                foreach (VOProductConversionEntry entry in value)
                {
                    entry.ProductConversion = this;
                }
                _sources = value;
            }
        }

        public List<VOProductConversionEntry> Results
        {
            get { return _results != null ? _results.Cast<VOProductConversionEntry>().ToList() : null; }
            set
            {
                foreach (VOProductConversionEntry entry in value)
                {
                    entry.ProductConversion = this;
                }
                _results = value;
            }
        }

        public IEnumerable<IProductConversionEntry> ProductSources
        {
            get { return _sources.Cast<IProductConversionEntry>(); }
        }

        public IEnumerable<IProductConversionEntry> ProductResults
        {
            get { return _results.Cast<IProductConversionEntry>(); }
        }

        public ProductionLockedReason LockedReason { get; set; }

        public bool HardLocked
        {
            // Missing products are a soft lock that the window lets the player past; every other
            // reason that is set counts as hard.
            get { return LockedReason != ProductionLockedReason.None && LockedReason != ProductionLockedReason.MissingProducts; }
        }
    }

    [Serializable]
    public class VOProductConversionEntry : IProductConversionEntry
    {
        [JsonProperty("product_id")]
        public string ProductId { get; set; }

        public int Quantity { get; set; }

        public IProductTemplate Product { get; set; }

        public IProductConversion ProductConversion { get; set; }
    }
}
