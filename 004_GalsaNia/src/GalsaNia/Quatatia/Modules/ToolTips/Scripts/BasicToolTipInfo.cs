/*
 * Fills an info panel from an IBasicToolTipInfoProvider each time Data is assigned. Every UI field
 * is optional and is skipped when unassigned, but Data itself must not be null.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.ToolTips.Scripts
{
	public class BasicToolTipInfo : MonoBehaviour
	{
		public Text Title;
		public Text Description;
		public Text ErrorMessage;
		public PriceDisplayConfig Price;
		public Text EnergyText;
		public GameObject EnergyContainer;

		private IBasicToolTipInfoProvider _data;

		public IBasicToolTipInfoProvider Data
		{
			get { return _data; }
			set
			{
				_data = value;
				Refresh();
			}
		}

		private void Refresh()
		{
			if (Title != null)
			{
				Title.text = Data.Title;
			}
			if (Description != null)
			{
				Description.text = Data.Description;
			}
			if (Price != null)
			{
				Price.Price = Data.Price;
			}
			if (ErrorMessage != null)
			{
				// The error line is shown only for a non-empty message.
				ErrorMessage.gameObject.SetActiveWithCheck(!string.IsNullOrEmpty(Data.ErrorMessage));
				ErrorMessage.text = Data.ErrorMessage;
			}
			if (EnergyContainer != null)
			{
				// An energy of zero or less hides the container. EnergyText must be set whenever
				// EnergyContainer is.
				if (Data.Energy > 0)
				{
					EnergyContainer.SetActiveWithCheck(true);
					EnergyText.text = Data.Energy.ToString();
				}
				else
				{
					EnergyContainer.SetActiveWithCheck(false);
				}
			}
		}
	}
}
