/*
 * Shows the payment-success popup. It fills the title and text from the notification data, then
 * builds a list of visualizable actions for a paged list. The list holds a premium
 * GrantBalanceAction when the paid amount is positive, followed by any rewards sent by the
 * backend. The list is handed to a ListProvider that is created on first use and reused for later
 * popups.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Payment.Premium;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;


namespace GalsaNia.Quatatia.Payment.Notifications
{
	public class PaymentSuccessfulNotification : AbstractNotification< PaymentSuccessfulNotificationData >
	{
		public Text Title;
		public Text Text;

		// Rewards
		public ListConfig PagedListConfig;

		private ListProvider<IVisualizableAction, ActionViewModel> _pagedListContentProvider;

		protected override void ProcessData (PaymentSuccessfulNotificationData data)
		{
			Title.text = data.Title;
			Text.text = data.Content;

			// Created on the first ProcessData call only, so later popups reuse the same provider
			// and its PagedListConfig; UpdateAction copies each list item into its
			// ActionViewModel.
			if( _pagedListContentProvider == null )
			{
				_pagedListContentProvider = new ListProvider<IVisualizableAction, ActionViewModel>( PagedListConfig )
				{
					UpdateDelegate = UpdateAction
				};
			}

			IPremiumPaymentManager paymentManager = ServiceLocator.Instance.GetService<IPremiumPaymentManager>();


			// build the action list

			var dataSource = new List<IVisualizableAction>();

			var rewards = new Dictionary<string,string>();

			// add coin animation if amount > 0
			if (data.PaymentData.Amount > 0)
			{
				// An amount of 0 or less adds no coin entry, so a payment with only rewards lists
				// just those rewards.
				dataSource.Add (new GrantBalanceAction () { Currency = Currency.Premium, Amount = data.PaymentData.Amount });
			}

			// add rewards from the backend
			if (data.PaymentData.Rewards != null)
			{
				// Cast throws InvalidCastException if a reward does not implement
				// IVisualizableAction.
				dataSource.AddRange (data.PaymentData.Rewards.Cast<IVisualizableAction>());
			}

			// finally, update the content
			_pagedListContentProvider.UpdateData( dataSource );
		}

		protected override void Init ()
		{
			base.Init ();
		}

		private void UpdateAction( ActionViewModel vm, IVisualizableAction data )
		{
			vm.Action = data;
		}

		private void ResetAction( ActionViewModel vm )
		{
			vm.Action = null;
		}
	}
}
