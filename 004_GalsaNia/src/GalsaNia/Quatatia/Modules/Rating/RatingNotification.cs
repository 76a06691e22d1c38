/*
 * Shows a rating popup with five stars and a "don't show again" checkbox. ProcessData sets the
 * labels and gets IRatingManager. It then builds five RatingData entries, rated 1 to 5, and hands
 * them to a list provider, which calls UpdateSelection to bind each entry to a star view. Clicking
 * a star sends SetRating up the hierarchy, which lights the stars up to that one and stores the
 * value. ProcessData must run before SetRating or OnClosed, because it sets ratingManager and
 * _ratingStarData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Rating
{
	public class RatingNotification : AbstractNotification<RatingNotificationData>
	{
		public UnityEngine.UI.Toggle Toggle;
		public UnityEngine.UI.Text ToggleLabel;
		public UnityEngine.UI.Text TextLabel;
		public UnityEngine.UI.Text TitleLabel;

		public ListConfig RatingStarListConfig;
		/// <summary>
		/// Created once, on the first ProcessData, and reused on later shows of the same popup.
		/// </summary>
		private ListProvider<RatingData, RatingStarViewModel> _ratingStarListProvider;
		private List<RatingData> _ratingStarData;
		/// <summary>
		/// Holds the chosen star count, 1 to 5, or 0 until a star is clicked; every ProcessData
		/// resets it to 0.
		/// </summary>
		private int _ratingValue;
		private IRatingManager ratingManager;


		public int RatingValue { get { return _ratingValue;}}

		/// <summary>
		/// A checked toggle tells the rating manager to stop showing this popup, before the base
		/// close runs.
		/// </summary>
		public override void OnClosed ()
		{
			if (Toggle.isOn) {
				ratingManager.DontShowAgain ();
			} 
			base.OnClosed ();
		}

		/// <summary>
		/// Takes a 1-based rating, so index i is lit when i &lt;= rating-1: rating 3 lights indexes
		/// 0, 1 and 2 and clears 3 and 4, while 0 clears all. The star views reach it by name
		/// through SendMessageUpwards, so renaming it breaks star clicks.
		/// </summary>
		public void SetRating(int rating)
		{
			for (int i = 0; i < _ratingStarData.Count; i++) 
			{
				_ratingStarData [i].Active = i <= rating-1;
			}
			_ratingStarListProvider.UpdateData (_ratingStarData);
			_ratingValue = rating;
		}

		protected override void ProcessData (RatingNotificationData data)
		{
			TitleLabel.text = data.Title;
			TextLabel.text = data.Content;
			_ratingValue = 0;

			ratingManager = ServiceLocator.Instance.GetService<IRatingManager>();


			ToggleLabel.text = Loca.Get ("chkbox_dont_show_again");

			// The guard subscribes UpdateSelection only once; without it, each show would add
			// another copy of the handler.
			if(_ratingStarListProvider == null)
			{
				_ratingStarListProvider = new ListProvider<RatingData, RatingStarViewModel> (RatingStarListConfig);
				_ratingStarListProvider.UpdateDelegate += UpdateSelection;
			}		

			// A fresh list on each show drops the stars lit last time.
			_ratingStarData = new List<RatingData>();
		
			for (int i = 0; i < 5; i++) 
			{
				_ratingStarData.Add (new RatingData (i + 1));
			}
		
			_ratingStarListProvider.UpdateData (_ratingStarData);
		}

		private void UpdateSelection (RatingStarViewModel comp, RatingData data)
		{
			comp.RatingValue = data.Rating;
			comp.Active = data.Active;
		}
	}

	/// <summary>
	/// Caller sets Title and Content; the popup always opens as an overlay at normal priority.
	/// </summary>
	public class RatingNotificationData : INotificationData
	{
		public string Title
		{
			set;
			get;
		}	
		public string Content
		{
			set;
			get;
		}

		public WindowMode WindowMode
		{
			get
			{
				return WindowMode.ShowOverlay;
			}
		}

		public PopupFlag PopupFlags
		{
			get;
			set;
		}

		public PopupPriority Priority
		{
			get
			{
				return PopupPriority.PRIORITY_NORMAL;
			}
		}
	}

	public class RatingStarViewModel : MonoBehaviour
	{
		public Sprite ActiveSprite;
		public Sprite InactiveSprite;
		public Button RatingButton;
		private bool _active;

		public bool Active
		{
			set
			{
				_active = value;
				// Swaps the button image at once, so the look follows the flag with no separate
				// refresh.
				RatingButton.image.sprite = value ? ActiveSprite : InactiveSprite;
			}
			get
			{
				return _active;
			}
		}
		public int RatingValue 
		{ 
			set; 
			get;
		}

		public void OnClick()
		{
			// Delivers the star's value to any method named SetRating on this object or its
			// parents, which here is RatingNotification.SetRating.
			SendMessageUpwards ("SetRating", RatingValue);
		}
	}

}
