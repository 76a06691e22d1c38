/*
 * Drives one portal entity in the park, with its enable flag, open state and next opening time all
 * read from the daily map manager. Walking into its trigger while the portal is enabled shows a
 * click pin, tapping that pin is passed on as a click on the owner entity, and a click opens a
 * popup that either offers closing or entering the portal or shows the closed state. Each
 * UpdateSimulation call shows an updateable countdown pin carrying this module while the next
 * opening lies in the future, and GetInfo formats the remaining time for that pin. Assigning a
 * non-null Owner makes this module the static Instance and moves dialogue speaker registration
 * from the previous instance's owner to this owner.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.DailyMap.Portal.Commands;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.DailyMap.Portal
{
	public class PortalModule : IGameEntityModule, IPlayerTriggerHandler, IUpdateablePinInfoProvider, IEntityClickedModule, IUniqueEntity, ISimulationListener, IPinActionHandler
	{
		private GameEntity _owner;
		/// <summary>
		/// Shared by every PortalModule; SetInstance reads it to find the previous portal whose
		/// speakers must be deregistered before this one takes over.
		/// </summary>
		public static PortalModule Instance;
		private IMessageBus _messageBus;
		private IDailyMapManager _dailyMapManager;
		private IInstanceManager _instanceManager;
		private IDialogueManager _dialogueManager;

		/// <summary>
		/// Shown while the player stands in the trigger; CommitPinAction matches taps against this
		/// exact reference.
		/// </summary>
		protected readonly PinConfig PORTAL_PIN = new PinConfig("portal", PinBaseType.Info, float.PositiveInfinity)
		{
			IconName = "icon_portal",
			RemoveOnClick = false,
			OffsetY = 100
		};

		/// <summary>
		/// Countdown pin; UpdateSimulation sets its Data to this module so GetInfo can supply its
		/// text.
		/// </summary>
		protected readonly PinConfig INFO_PIN = new PinConfig("portal_info", PinBaseType.UpdateableInfo, float.PositiveInfinity)
		{
			RemoveOnClick = false,
			OffsetY = -50,
			PinSubType = PinSubType.Info
		};
		

		/// <summary>
		/// The daily map manager comes from the global service locator, not the constructor; if it
		/// is missing, CompletionTime falls back to null and IsPortalOpen to false.
		/// </summary>
		public PortalModule(IMessageBus messageBus, IInstanceManager instanceManager, IDialogueManager dialogueManager)
		{
			_messageBus = messageBus;
			IServiceLocator serviceLocator = ServiceLocator.Instance;

			_dailyMapManager = serviceLocator.GetService<IDailyMapManager>();

			_instanceManager = instanceManager;
			_dialogueManager = dialogueManager;
		}

		public GameEntity Owner
		{
			get { return _owner; }
			// Setting null leaves the static Instance and the speaker registrations as they are;
			// only a non-null owner claims them.
			set
			{
				_owner = value;
				if (_owner != null )
				{
					SetInstance();
				}
			}
		}

		public EpochTime CompletionTime
		{
			get { return _dailyMapManager != null ? _dailyMapManager.NextPortalOpens : null; }
		}

		public bool IsPortalOpen
		{
			get
			{
				return _dailyMapManager != null ? _dailyMapManager.PortalOpen : false;
			}
		}

		public void OnPlayerEnterTrigger()
		{
			// The pin appears only while the portal is enabled, but leaving the trigger hides it
			// either way.
			if(_dailyMapManager.PortalEnabled)
				this.Owner.GetModule<PinModule>().ShowPin(this.PORTAL_PIN);
		}

		public void OnPlayerExitTrigger()
		{
			this.Owner.GetModule<PinModule>().HidePin(this.PORTAL_PIN);
		}

		public void CommitPinAction(PinConfig pinConfig)
		{
			// Taps on other pins are ignored; the portal pin is turned into a Click interaction on
			// the owner entity.
			if(pinConfig == this.PORTAL_PIN)
				this.Owner.GetModule<Interaction.EntityInteractionModule>().Interact(Interaction.InteractionType.Click);
		}

		/// <summary>
		/// Returns false without any popup while the portal is disabled and true in every other
		/// case; ownPark is not read.
		/// </summary>
		public bool EntityClicked(bool ownPark)
		{
			if (!_dailyMapManager.PortalEnabled)
				return false;

			if (IsPortalOpen)
			{
				var data = new Scripts.PortalNotificationData
				{
					Title = Loca.Get("enter_portal_notification_title"),
					Content = Loca.Get("enter_portal_notification_content"),
					Portal = this
				};

				// The open popup has two buttons whose labels depend on whether the current
				// instance is daily: blue closes the portal and then shows the closed popup, green
				// enters the portal.
				_messageBus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(Scripts.EnterPortalNotification), new [] {
				                 new NotificationButton(_instanceManager.Current.IsDaily ? Loca.Get("daily_map_close_portal_button") : Loca.Get("close_portal_button"), not =>
				                {
					                // The close command runs before the closed popup is published,
					                // so that popup already finds the portal closed.
					                new ClosePortalCommand(_dailyMapManager).Execute();
					                var data2 = new Scripts.PortalNotificationData
					                {
						                Title = Loca.Get("portal_closed_notification_title"),
						                Portal = this
					                };

					                _messageBus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(Scripts.PortalClosedNotification), new NotificationButton[0], data2)));
				                }, NotificationButtonType.Blue),
					    new NotificationButton(_instanceManager.Current.IsDaily ? Loca.Get("daily_map_enter_portal_button") : Loca.Get("enter_portal_button"), not =>

                {
	                _dailyMapManager.EnterPortal();
                }, NotificationButtonType.Green)
				}, data)));
			}
			else
			{
				var data = new Scripts.PortalNotificationData
				{
					Title = Loca.Get("portal_closed_notification_title"),
					Portal = this
				};

				// The closed popup gets no buttons.
				_messageBus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(Scripts.PortalClosedNotification), new NotificationButton[0], data)));

			}
			return true;
		}

		public void SetInstance()
		{
			// On the first call, or when the old owner is null, nothing is deregistered; if this
			// same module is reassigned, its new owner's speakers are deregistered and then
			// registered again.
			if (Instance != null && Instance.Owner != null)
			{
				foreach (var dialogueSpeaker in Instance.Owner.GetModules<IDialogueSpeaker>())
				{
					_dialogueManager.DeregisterDialogueSpeaker(dialogueSpeaker);
				}
			}
			Instance = this;
			foreach (var dialogueSpeaker in this.Owner.GetModules<IDialogueSpeaker>())
			{
				_dialogueManager.RegisterDialogueSpeaker(dialogueSpeaker);
			}
		}

		public void AllUniquesUpdated () {}

		public void AdvanceSimulation(ParkState state) {}


		public void UpdateSimulation()
		{
			// Either value can be missing, for example before an owner is assigned, so the pin is
			// left alone then.
			if (CompletionTime != null && Owner != null)
			{
				// With 90 seconds left the countdown pin is shown; at 0 or below it is hidden.
				if(CompletionTime.GetRemainingSeconds() > 0)
				{
					var infoPin = this.INFO_PIN;
					infoPin.Data = this;
					this.Owner.GetModule<PinModule>().ShowPin(infoPin);
				}
				else
				{
					this.Owner.GetModule<PinModule>().HidePin(this.INFO_PIN);
				}
			}
		}

		public string GetInfo()
		{
			// Without a completion time the pin shows a zero-second span.
			var remainingSeconds = CompletionTime != null ? CompletionTime.GetRemainingSeconds() : 0;
			return DateUtils.timeSpanString(remainingSeconds);
		}
	}
}
