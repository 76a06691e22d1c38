/*
 * Consumable template data: an animation name and a list of effect actions.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Consumables
{
	[System.Serializable]
	public class VOConsumable : IConsumable, IProductTemplateExtension, IExtensionData
	{
		public string Animation{get;set;}
		public List<IAction> Effects{ get; set; }
		public IProductTemplate ProductTemplate{get;set;}

		public bool MayConsume(out string reason)
		{
			foreach(IAction effect in Effects)
			{
				// Returns false with the first refusing effect's reason. An empty effect list
				// allows consumption with an empty reason.
				if(!effect.MayExecute(out reason))
				{
					return false;
				}
			}
			reason = string.Empty;
			return true;
		}
	}
}
