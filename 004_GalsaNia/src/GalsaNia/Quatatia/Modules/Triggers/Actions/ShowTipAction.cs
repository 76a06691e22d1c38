/*
 * Trigger action that publishes a ShowTipMessage carrying tip_id on the message bus. TipManager
 * handles it by opening a popup for the tip with that id.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Tips.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[Serializable()]
	public class ShowTipAction : VOAction
	{
		[GalsaNia.WonderlandEditor.ExcelField("tips", "identifier")][System.ComponentModel.TypeConverter(typeof(GalsaNia.WonderlandEditor.ExcelFieldConverter))]
		public string tip_id { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>
				().Publish(new ShowTipMessage(this, tip_id));
		}
	}
}
