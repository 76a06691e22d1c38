/*
 * Shows the notification IDs the backend notification manager knows about. It also offers buttons
 * to forget them, request fresh notifications, or show test popups. Each test button builds a
 * NotificationConfig from sample data, and one ShowPopupMessage is published on the message bus at
 * the end of the pass. The listing and Forget cast the service to the concrete
 * BackendNotificationManager.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Commands;
using GalsaNia.Quatatia.Modules.DailyMap.Scripts;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Notifications.Commands;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using Alvario.Stonies.Tracking.CrossPromotion;
using GalsaNia.Quatatia.Modules.News;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class NotificationDebugMode : AbstractDebugMode
	{
		private EnsuredService<IBackendNotificationManager> _manager=new EnsuredService<IBackendNotificationManager>();
		

		public NotificationDebugMode()
		{

		}

		public override string Description
		{
			get { return "Current Notifications"; }
		}

		public override string Name
		{
			get { return "Notifications Debug Mode"; }
		}

		public override int Priority
		{
			get { return 70;}
		}

		public override void PrintScrollViewContent()
		{

			// Nothing is listed until the service is ensured, so the panel stays empty while the
			// manager is unavailable.
			if (_manager.Ensured)
			{
				GUILayout.Label("KnownIds:", LABEL_STYLE);

				foreach (MongoId knownId in (_manager.Service as BackendNotificationManager).KnownIds)
				{
					GUILayout.Label("-" + knownId.Value, LABEL_STYLE);
				}
			}
		}

		public override void PrintStaticContent()
		{

			if (GUILayout.Button("Forget", BUTTON_STYLE))
			{
				(_manager.Service as BackendNotificationManager).Forget();
			}

			if (GUILayout.Button("Refresh Notifications", BUTTON_STYLE))
			{
				GetNotificationsCommand command=new GetNotificationsCommand();
				command.Execute();
			}

			// conf stays null unless a test button was clicked on this pass. If several were set,
			// the last one assigned is the one published.
			NotificationConfig conf = null;

			if (GUILayout.Button("Test Crosspromotion", BUTTON_STYLE))
			{
				CrossPromotionNotificationData data=new CrossPromotionNotificationData();
				data.ColorValue = "Cyan";
				data.ImageUrl = "03_Wonderland_sommerAktion_2017_DE.jpg";
				data.Title = "test";
				data.Link = "www.google.de";

				// The single OK button's callback casts the shown notification back to
				// CrossPromotionNotification to call OnOkay. Its label comes from the localisation
				// key alert_button_ok.
				conf = new NotificationConfig(typeof(CrossPromotionNotification), new NotificationButton[] {new NotificationButton(Loca.Get("alert_button_ok"), (n)=> (n as CrossPromotionNotification).OnOkay(), NotificationButtonType.Blue) }
					, data);
			}

			if (GUILayout.Button("Test News", BUTTON_STYLE))
			{
				NewsData data = new NewsData();
				data.Title = "Tolle News!";
                data.Background = "test_mews.jpg";
                data.Content = "Dis is a popup!";

				// An empty button array gives the popup no buttons.
				conf = new NotificationConfig(typeof(NewsNotification), new NotificationButton[0]
					, data);
			}

			if (GUILayout.Button("Test DailyMapResultNotification", BUTTON_STYLE))
			{
				
				DailyMapResultData data=new DailyMapResultData();
				DailyMapXpData xpData=new DailyMapXpData();
                // The result carries a single XP entry with Progress 100 as its sample data.
                xpData.Progress = 100;
				data.Result=xpData;
				conf = new NotificationConfig(typeof (DailyMapResultNotification), new NotificationButton[0]
					, data);
			}

			// Publishing happens once, after all buttons are drawn, so the popup request goes out
			// on the same pass as the click.
			if (conf!=null)
			{
				ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowPopupMessage(this,conf));
			}
		}
	}
}
