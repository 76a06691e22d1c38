/*
 * Window for exchanging diamonds for gold. Init sets the amount pager's range from 0 to the
 * largest premium amount the balance can afford at a price of 1, and it starts with the exchange
 * button off. A change of the diamond value updates the gold preview and enables the button only
 * for positive amounts. Clicking the button asks for confirmation and then runs an
 * ExchangeDiamondsRequest through the payment manager.
 */
using UnityEngine;
using UnityEngine.UI;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Scripts.Components;
using GalsaNia.Quatatia.Modules.Bank.Payment;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment.Premium;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.Windows
{
    public class BankWindow : BaseWindow
    {
        public AmountPager AmountPager;
        public Text GoldValue; 
		public Text DiamondValue;
		public Button ExchangeButton;

        private IBalanceProvider _balance;
		private IGameConstants _gameConstants;
		private IPaymentManager _paymentManager;

        public override void OnAwake()
        {
            base.OnAwake();
        }

        protected override void registerServices()
        {
            base.registerServices();
        }

        protected override void Init()
        {
            base.Init();
            _balance = _serviceLocator.GetService<IBalanceProvider>();
			_gameConstants = _serviceLocator.GetService<IGameConstants>();
			_paymentManager = _serviceLocator.GetService<IPaymentManager>();

			AmountPager.Init(0, _balance.GetMaxPossibleBuyAmount(new VOPrice(1, Currency.Premium)), 0);
			ExchangeButton.interactable = false;
        }

		public void OnDiamondShopButtonClicked()
		{
			_bus.Publish(new Navigate(this, typeof(PremiumShopWindow), NavigateAction.Show, 
				WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowPremium));
		}

		public void OnDiamondValueChanged()
		{
			// The preview is the diamond count times default_to_premium_factor, so 3 diamonds at a
			// factor of 100 show 300. int.Parse throws on empty or non-numeric text.
			GoldValue.text = (int.Parse(DiamondValue.text) * _gameConstants.GetNumber("default_to_premium_factor")).ToString();
			if(int.Parse(DiamondValue.text) > 0){
				ExchangeButton.interactable = true;
			}else{
				ExchangeButton.interactable = false;
			}
		}

		public void OnExchangeButtonClicked()
		{
			// uint.Parse throws on empty, non-numeric or out-of-range text.
			uint diamonds = uint.Parse(DiamondValue.text);
			uint gold = (uint)((float)diamonds * _gameConstants.GetNumber("default_to_premium_factor"));
			if(diamonds > 0){
				ExchangeDiamondsRequest request = new ExchangeDiamondsRequest(new VOPrice(diamonds, Currency.Premium));
				request.ShowConfirmationPopup(Loca.Get("exchange_diamonds_title"),
					Loca.Get("exchange_diamonds_content", "item", Loca.Get("currency_premium"),"amount",diamonds.ToString()),
					(INotification n)=>{
						_paymentManager.ExecuteRequest(request);
					},
					"icon_currency_default", null, "alert_button_yes");
			}
		}
    }
}
