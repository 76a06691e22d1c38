/*
 * Handles the rating prompt. Show posts a rating popup unless a PlayerPrefs flag says not to. The
 * popup's button passes the chosen rating to Rate, which opens either a store page or a feedback
 * page.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Rating
{
	public class RatingData
	{
		public bool Active;
		public int Rating;

		public RatingData(int rating)
		{
			Rating = rating;
		}
	}

	public class RatingManager : Core.Application.InitializableService, IRatingManager
	{
		private const string PlayerPrefsKey = "WonderLand_Rating_hide";

		public RatingManager(IMessageBus messageBus) : base(messageBus) { }

		protected override void InitializeSelf()
		{
			// There is nothing to load, so the service reports itself initialized right away.
			IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf() { }

		public void Rate(int rating = 0)
		{
			// Ratings of 4 and up open the store page and set the never-show flag. Ratings 0 to 3,
			// including the default 0, open the localized feedback URL instead.
			if (rating > 3)
			{
				DontShowAgain();
				Application.OpenURL("market://details?id=com.alvario.wonderland");
			}
			else
			{
				Application.OpenURL(Loca.Get("feedback_url").Trim());
			}
		}

		public void DontShowAgain()
		{
			PlayerPrefs.SetInt(PlayerPrefsKey, 1);
		}

		public void Show()
		{
			// Shows the popup when the flag is missing or holds any value other than 1.
			if (!PlayerPrefs.HasKey(PlayerPrefsKey) || PlayerPrefs.GetInt(PlayerPrefsKey) != 1)
			{
				var notificationData = new RatingNotificationData
				{
					Title = Loca.Get("label_ratingtitle"),
					Content = Loca.Get("label_ratingtext2")
				};

				var ratingButton = new NotificationButton(Loca.Get("button_rating"), OnRateButtonClicked, NotificationButtonType.Blue);
				ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(
					typeof(RatingNotification),
					new[] { ratingButton },
					notificationData
				)));
			}
		}

		private void OnRateButtonClicked(INotification notification)
		{
			Rate((notification as RatingNotification).RatingValue);
		}

	}
}
