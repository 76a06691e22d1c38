/*
 * Row in the tip list: assigning Tip shows the tip's name, or hides the row when Tip is null, and
 * a click opens that tip.
 */
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Tips.Scripts
{
	class TipSelectionViewModel : MonoBehaviour
	{
		public Text TipTitle;
		public SwipeListConfig SwipeListConfig;
		private ITip _tip;

		public ITip Tip
		{
			get { return _tip; }
			set
			{
				_tip = value;
				Refresh();
			}
		}

		private void Refresh()
		{
			if (Tip == null)
			{	
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			TipTitle.text = Tip.Name;
		}

		public void OnClick()
		{
			// Clicks while the swipe list is scrolling or paging are ignored, so a swipe does not
			// open a tip.
			if(SwipeListConfig.ContentWrapper.Moving || SwipeListConfig.ContentWrapper.WaitForNextPage)
			{	
				return;
			}

			// SendMessageUpwards reaches TipWindow.ShowTip(ITip) on an ancestor object.
			SendMessageUpwards("ShowTip", Tip);
		}

	}
}
