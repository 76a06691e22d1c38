/*
 * Sets up the in-app payment module for premium currency once two inputs have both arrived: the
 * payment configs from the getPaymentPrototypes template request and the user's payment id from
 * UserDataReceivedMessage. Either arrival calls AttemptInitializePaymentModule, which returns
 * early until both are present, and then configures the module, wires its events to popups and
 * logs, and initializes it. Before that step, each config takes the actions of the payment item
 * chosen by its coin amount. After service initialization the manager also runs a
 * FetchPaymentCommand for each payment reported by a park simulation tick. The public getters and
 * BuyPackage forward to the module and need it to be set up first.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Alvario.Modules.Core;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Payment.Commands;
using UnityEngine.Purchasing;
using GalsaNia.Quatatia.Payment.Store;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Quatatia.Payment.Premium
{
	public class PremiumPaymentManager : InitializableService, ITemplateRequester, IPremiumPaymentManager
	{
		private const int PaymentGameId = 0;

		private List<VOPaymentConfig> _paymentConfigs;
		private IBalanceProvider _balanceProvider;
		private PaymentModule _paymentModule;
		/// <summary>
		/// Null until user data arrives. AttemptInitializePaymentModule uses this null as one of
		/// its two "not ready yet" signals.
		/// </summary>
		private long? _paymentId;
		private List<VOPaymentItemTemplate> _paymentItems;

		public PremiumPaymentManager(IMessageBus messageBus, IBalanceProvider balanceProvider) : base(messageBus)
		{
			_balanceProvider = balanceProvider;
			// Subscribed in the constructor rather than in InitializeSelf, so user data is handled
			// even if it arrives before the service is initialized.
			_bus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
		}

		private void RollbackPendingTransactions()
		{
		}

		private void OnUserCanceled()
		{
			RollbackPendingTransactions();
		}

		private void OnPaymentPurchase(Product product)
		{
			Debug.Log("[PaymentModule] User purchased product " + product.metadata.localizedTitle);
		}

		private void OnPaymentSuccessfully(Product product)
		{
			MobileAppTrackingManager.TrackEvent(MobileAppTrackingManager.Events.Payment, product);
			// Tracks the payment event first, then shows a success popup with the premium currency
			// icon.
			_bus.Publish<ShowPopupMessage>(
				new ShowTextMessage(
					this,
					Loca.Get("popup_payment_successful_text"),
					Loca.Get("popup_payment_successful_title"),
					"icon_currency_premium"));

			Debug.Log("[PaymentModule] Payment server validated the user's purchase");
		}

		private void OnPaymentInitialized()
		{
			Debug.Log("[PaymentModule] Payment successfully initialized");
		}

		private void OnPaymentError(String msg)
		{
			// Shows the module's error text as the popup body, under the localized general_error
			// title.
			_bus.Publish<ShowPopupMessage>(new ShowTextMessage(this, msg, Loca.Get("general_error"), "fehlt"));
		}

		public List<VOPaymentConfig> GetPaymentConfigs()
		{
			// _paymentModule is null until AttemptInitializePaymentModule has completed, so this
			// and the other forwarding members below need initialization to have happened.
			return _paymentModule.GetPaymentConfigs();
		}

		public VOPaymentConfig GetPaymentConfig(string id)
		{
			return _paymentModule.GetPaymentConfigById(id);
		}

		public Product GetProductInfo(string packageId)
		{
			return _paymentModule.GetProduct(packageId);
		}

		public void BuyPackage(string packageId)
		{
			_paymentModule.Purchase(packageId);
		}

		protected override void InitializeSelf()
		{
			// Registered for cleanup, so the simulation subscription is tied to the service
			// lifecycle, unlike the constructor's user-data subscription.
			AddSubscribtionForCleanup(_bus.Subscribe<ParkBackendSimulationMessage>(OnSimTick));

			IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf()
		{

		}

		private void OnUserReceived(UserDataReceivedMessage msg)
		{
			var paymentModule = ModuleManager.GetModule<IPaymentModule>();
			_paymentId = msg.UserData.PaymentId;

			AttemptInitializePaymentModule();
		}

		private void OnSimTick(ParkBackendSimulationMessage msg)
		{
			// Each payment in the tick gets its own command, which is built and executed
			// immediately in list order.
			if (msg.Simulation.Payments.Count > 0)
			{
				foreach (var payment in msg.Simulation.Payments)
				{
					FetchPaymentCommand cmd = new FetchPaymentCommand(payment, this, _balanceProvider);
					cmd.Execute();
				}
			}
		}

		public ITemplateRequest GetRequest()
		{
			// The response is never cached and is handled by OnGetPaymentPrototypesResponse.
			return new TemplateRequest<GetPaymentPrototypesResponse>(OnGetPaymentPrototypesResponse, "Payment", "getPaymentPrototypes", DBCache.Table.DontCache);
		}

		private void AttemptInitializePaymentModule()
		{
			// Both inputs arrive independently and in any order, so this guard makes the first
			// arrival a no-op and lets the second arrival do the setup.
			if (_paymentConfigs == null || _paymentId == null)
			{
				return;
			}

			_paymentModule = ModuleManager.GetModule<PaymentModule>();

			_paymentModule.SetPaymentItems(_paymentConfigs);
			_paymentModule.SetGameId(PaymentGameId);
			_paymentModule.SetPaymentUrl("https://payment.example/mobile/mobilepay.php");
			_paymentModule.SetPlayerId(_paymentId.Value);
			_paymentModule.SetServerId(1);

			// Each handler is removed before it is added, so running this method again does not
			// attach the same handler twice.
			_paymentModule.OnError -= OnPaymentError;
			_paymentModule.OnError += OnPaymentError;

			_paymentModule.OnPaymentInitialized -= OnPaymentInitialized;
			_paymentModule.OnPaymentInitialized += OnPaymentInitialized;

			_paymentModule.OnPaymentSuccessfully -= OnPaymentSuccessfully;
			_paymentModule.OnPaymentSuccessfully += OnPaymentSuccessfully;

			_paymentModule.OnPurchase -= OnPaymentPurchase;
			_paymentModule.OnPurchase += OnPaymentPurchase;

			_paymentModule.OnUserCanceled -= OnUserCanceled;
			_paymentModule.OnUserCanceled += OnUserCanceled;

			_paymentModule.Initialize();
		}

		private void OnGetPaymentPrototypesResponse(GetPaymentPrototypesResponse result, bool loadedFromCache)
		{
			_paymentConfigs = result.PaymentConfigs;
			_paymentItems = result.PaymentItems;

			// A config with no matching item keeps whatever Actions it already had.
			foreach (var config in _paymentConfigs)
			{
				var paymentItem = GetPaymentItemForConfig(config);

				if (paymentItem != null)
				{
					config.Actions = paymentItem.Actions;
				}
			}

			AttemptInitializePaymentModule();
		}

		/// <summary>
		/// Walks all items in list order and keeps the last one whose PremiumThreshold is at most
		/// config.Coins, so the result depends on list order, not on the largest threshold.
		/// Example: thresholds [0, 100, 500] and 250 coins yield the 100 item; if no threshold is
		/// reached, it returns null.
		/// </summary>
		private VOPaymentItemTemplate GetPaymentItemForConfig(VOPaymentConfig config)
		{
			VOPaymentItemTemplate configFound = null;
			foreach (var item in _paymentItems)
			{
				//Select the last found item with a premium threshold smaller or equals to the coin amount.
				if (config.Coins >= item.PremiumThreshold)
				{
					configFound = item;
				}
			}

			return configFound;
		}
	}
}
