/*
 * Static data for one upgrade step: id, stage, duration, bonuses, required products, price and
 * icon. The localized name and description are looked up from the id and cached on first read.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Upgrades
{
    [Serializable]
    public class VOUpgradeTemplate
    {
        private string _translation;
        private string _descriptionTranslation;
		
		public VOUpgradeTemplate ()
		{
		}
        public string Id { get; set; }
        /// <summary>
        /// `UpgradeModule` offers this template when `Stage` equals the building's current stage
        /// plus one.
        /// </summary>
        public int Stage { get; set; }
		[JsonProperty("upgrade_duration")]
		public int UpgradeDuration{get; set;}
		[JsonProperty("upgrade_boni")]
		public List<VOUpgradeBonusTemplate> UpgradeBoni{get;set;}
		[JsonProperty("required_products")]
		public List<VOProductEntry> RequiredProducts{get;set;}
        public IBasePrice Price{ get; set;}
        
		public string Icon{ get; set;}

        public string Translation
        {
            get
            {
                // The key is the id plus "_name", for example "mill_2" becomes "mill_2_name". A
                // null lookup result is not cached, so the lookup repeats on the next read.
                if (_translation == null)
                {
                    _translation = Loca.Get(Id + "_name");
                }
                return _translation;
            }
        }

        public string DescriptionTranslation
        {
            get
            {
                if(_descriptionTranslation == null)
                {
                    // The key is the id plus "_description", cached the same way as the name.
                    _descriptionTranslation = Loca.Get(Id + "_description");
                }
                return _descriptionTranslation;
            }
        }
    }    
}
