/*
 * Service holding the tip catalogue and the ids of tips the user has read. The catalogue arrives
 * through the template request built in GetRequest, and the known ids arrive through
 * UserDataReceivedMessage. Each stays null until its response or message arrives. TipRead records
 * a tip through TipReadCommand, and a ShowTipMessage opens a popup for the tip with that id.
 */
using System;
using GalsaNia.Core.Application;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Commands;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Tips.Messages;
using System.Linq;
using GalsaNia.Quatatia.Modules.Tips.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Quatatia.Modules.Tips
{
	public class TipManager : InitializableService, ITemplateRequester, ITipManager
	{
		private List<ITip> _tips;
		public List<string> KnownTips { get; set; }

		public TipManager(IMessageBus messageBus) : base(messageBus)
		{
			messageBus.Subscribe<ShowTipMessage>(OnShowTip);
			messageBus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
		}

		public override int PriorityNum
		{
			get { return 4; }
		}

		protected override void InitializeSelf()
		{
			// Marks itself initialized at once, because tip data arrives separately through the
			// template response.
			IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf()
		{
		}

		public IEnumerable<ITip> GetTips()
		{
			return _tips;
		}

		public void TipRead(ITip tip)
		{
			// Tips whose id is already in KnownTips are skipped, so a known tip sends no command
			// again.
			if (!UserKnowsTip((string) tip.Id))
			{
				var cmd = new TipReadCommand(tip, this);
				cmd.Execute();
			}

		}
		public bool UserKnowsTip(string id)
		{
			foreach (var userKnownTip in KnownTips)
			{
				if (userKnownTip == id)
				{
					return true;
				}
			}
			return false;
		}

		public ITip GetTip(string id)
		{
			// Linear search that returns null when no tip matches the id.
			foreach (var tip in _tips)
			{
				if (tip.Id == id)
				{
					return tip;
				}
			}
			return null;
		}

		private void OnUserReceived(UserDataReceivedMessage msg)
		{
			KnownTips = msg.UserData.KnownTips;
		}

		private void OnShowTip(ShowTipMessage msg)
		{
			// An unknown id gives a popup whose data has a null Tip.
			TipNotificationData data = new TipNotificationData()
			{
				Tip = GetTip(msg.TipId)
			};
			_bus.Publish(new ShowPopupMessage(this, new Notifications.NotificationConfig(typeof(TipNotification), new Notifications.NotificationButton[] { }, data)));
		}

		public ITemplateRequest GetRequest()
		{
			return new TemplateRequest<List<VOTip>>(OnGetTipsResponse, "user", "getTips", DBCache.Table.Tips);
		}

		void OnGetTipsResponse(List<VOTip> result, bool cached)
		{
			foreach (var tip in result)
			{
				// Initialize links each step to its tip before the list becomes visible through
				// GetTips.
				tip.Initialize();
			}
			_tips = result.Cast<ITip>().ToList();
		}
	}
}
