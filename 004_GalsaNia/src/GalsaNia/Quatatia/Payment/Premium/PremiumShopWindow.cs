/*
 * Window that lists premium payment packages in a swipe list. OnAwake creates the content
 * provider, which binds each item view to a payment config and clears the view on reset. Init
 * pulls the current configs from the payment module and hands them to the list, and LateInit then
 * jumps to the last page.
 */
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.UI;
using Alvario.Modules.Core;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Modules.Windows;
namespace GalsaNia.Quatatia.Payment.Premium
{
	public class PremiumShopWindow : BaseWindow
	{
		public Text Title;

		public SwipeListConfig PaymentItemSwipeList;

		private SwipeListContentProvider<PaymentItemViewModel, VOPaymentConfig> _paymentItemsContentProvider;

        private PaymentModule _paymentModule;

		public override void OnAwake()
		{
			base.OnAwake();

			// Created only when absent, so repeated OnAwake calls reuse the same provider and its
			// delegates.
			if (_paymentItemsContentProvider == null)
			{
				_paymentItemsContentProvider = new SwipeListContentProvider<PaymentItemViewModel, VOPaymentConfig>(PaymentItemSwipeList) {
                    UpdateDelegate = UpdatePaymentItem,
                    ResetDelegate = ResetPaymentItem
                };
			}
		}

		private void ResetPaymentItem(PaymentItemViewModel comp, int index)
		{
		    comp.PaymentConfig = null;
		}

		private void UpdatePaymentItem(PaymentItemViewModel comp, VOPaymentConfig data, int index)
		{
			comp.PaymentConfig = data;
		}

		protected override void Init()
		{
			base.Init();

		    _paymentModule = ModuleManager.GetModule<PaymentModule>();

			// Reads the configs directly from the payment module, so the list is empty or stale
			// until the module has its payment items.
			_paymentItemsContentProvider.UpdateData(_paymentModule.GetPaymentConfigs(), false);

			PaymentItemSwipeList.UpdateDataProvider(_paymentItemsContentProvider);
		}

		protected override void LateInit()
		{
			base.LateInit();

			// An empty list has no pages to jump to; with 3 pages, the call jumps to index 2.
			if (_paymentItemsContentProvider.PageCount > 0)
			{
				_paymentItemsContentProvider.JumpToPage(_paymentItemsContentProvider.PageCount - 1);
			}
		}
	}
}
