/*
 * Popup for a closed portal. ProcessData stores the portal and shows the time until its next
 * opening, and a one-second timer refreshes that time and closes the popup once the portal opens.
 * The displayed acceleration price scales a base buy option by a game constant and the remaining
 * seconds, and AccelerateOpenPortal pays that price to open the portal early.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine.UI;
using IServiceLocator = GalsaNia.Core.Service.IServiceLocator;
using GalsaNia.Quatatia.Modules.DailyMap.Payment;


namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Scripts
{
	public class PortalClosedNotification : AbstractNotification<PortalNotificationData>
	{
		public Text Time;
		public Text Title;
		public Text Content;
		public PriceDisplayConfig OpenNextPortalPrice;

		private PortalModule _portal;
		private IPaymentManager _paymentManager;
		private IDailyMapManager _dailyMapManager;
		private IGameConstants _gameConstants;

		public PortalClosedNotification()
		{
		}

		/// <summary>
		/// The popup closes first; payment is only requested if the portal is still closed, at a
		/// price computed at that moment.
		/// </summary>
		public void AccelerateOpenPortal()
		{
			Close();
			if (!_portal.IsPortalOpen)
			{
				var paymentRequest = new AccelerateOpenPortalRequest(GetAccelerationPrice(), _dailyMapManager);
				_paymentManager.ExecuteRequest(paymentRequest);
			}
		}

		/// <summary>
		/// Reads _portal, so ProcessData must have stored the portal before Init calls this.
		/// </summary>
		private IPrice GetAccelerationPrice()
		{
			IPrice openPortalPrice = _paymentManager.GetBuyOption("accelerate_open_portal_base");
			var accelerationValue = _gameConstants.GetNumber("accelerate_open_portal_price");
			// The currency is taken from the base option; only the amount is recalculated.
			var calculatedPrice = Calculations.Price(openPortalPrice.Amount, accelerationValue, _portal.CompletionTime.GetRemainingSeconds());
			return new VOPrice
			{
				Currency = openPortalPrice.Currency,
				Amount = calculatedPrice
			};
		}


		protected override void ProcessData(PortalNotificationData data)
		{
			_portal = data.Portal;
			Title.text = data.Title;
			UpdateTime();
		}

		private void UpdateTime()
		{
			var remainingSeconds = _portal.CompletionTime.GetRemainingSeconds();
			Time.text = DateUtils.timeSpanString(remainingSeconds);
			// Closes itself once the portal has opened.
			if (_portal.IsPortalOpen)
				Close();
		}

		protected override void Init()
		{
			base.Init();

			_paymentManager = _serviceLocator.GetService<IPaymentManager>();
			_dailyMapManager = _serviceLocator.GetService<IDailyMapManager>();
			_gameConstants = _serviceLocator.GetService<IGameConstants>();

			OpenNextPortalPrice.Price = GetAccelerationPrice();
		}


		protected override void LateInit()
		{
			base.LateInit();
			// Ticks every second, each calling UpdateTime.
			StartTimer(1.0f);
		}


		protected override void OnTimerTick()
		{
			base.OnTimerTick();
			UpdateTime();
		}
	}
}
