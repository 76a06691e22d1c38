/*
 * Template data for a tool product, filled by ToolsManager from "tool_info" JSON. It holds the
 * activity types the tool meets, its repair price, full durability, power, amount and loot
 * factors, whether it is destroyed when broken, its carry type, whether the action button triggers
 * use, and its model name.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Payment;


namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
    [Serializable]
	public class VOToolTemplate : IToolTemplate, IRepearableTemplate, IProductTemplateExtension
	{
		public List<ActivityType> ActivityTypes { get;set; }

		public IBasePrice RepairCost { get;set; }

		public IProductTemplate ProductTemplate { get;set; }

		public int Durability { get;set; }
        public int Power { get;set; }
		public int AmountFactor { get;set; }
		public float LootChanceFactor { get;set; }
		public bool DestroyIfBroken { get;set; }

		public string CarryType { get;set; }

		public bool ActionButtonTriggersUse { get; set; }

        public string ModelName { get; set; }
    }
}
