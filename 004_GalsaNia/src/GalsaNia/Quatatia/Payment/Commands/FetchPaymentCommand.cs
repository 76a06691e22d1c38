/*
 * Command that credits a completed premium payment. It adds the payment amount to the premium
 * balance, shows a success popup with one OK button, and runs each reward action while collecting
 * its parameters. When the package config has the starter type, it also removes the starter packs.
 * AddTransferData then sends the payment id and the collected action parameters under the command
 * name "fetchPayedPremium".
 */
using System.Collections.Generic;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Payment.Notifications;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Payment.Premium;
using GalsaNia.Quatatia.Payment.SpecialOffers;

namespace GalsaNia.Quatatia.Payment.Commands
{
    public class FetchPaymentCommand : AbstractCommand
    {
        private VOUserPayment _payment;
        private IBalanceProvider _balanceProvider;

        /// <summary>
        /// Filled only by ExecuteCommand, with one entry per reward action in execution order.
        /// </summary>
        private List<Dictionary<string, object>> _actionParams;
        private IPremiumPaymentManager _paymentManager;

        public FetchPaymentCommand(VOUserPayment payment, IPremiumPaymentManager paymentManager, IBalanceProvider balanceProvider)
        {
            _payment = payment;
            _balanceProvider = balanceProvider;
            _paymentManager = paymentManager;
            _actionParams = new List<Dictionary<string, object>>();
        }

        protected override void ExecuteCommand()
        {
            IProductTemplate premiumTemplate = _productManager.GetTemplate(ProductManager.PRODUCT_CURRENCY_PREMIUM);

            // Only the premium slot changes, by the payment amount. For example, Amount 100 gives
            // BalanceChange(0, 100).
            _balanceProvider.UpdateBalance(new BalanceChange(0, _payment.Amount));

            PaymentSuccessfulNotificationData data = new PaymentSuccessfulNotificationData();
            data.PaymentData = _payment;
            NotificationConfig config = new NotificationConfig(typeof(PaymentSuccessfulNotification), new NotificationButton[] {
                new NotificationButton(Loca.Get("alert_button_ok"), null, NotificationButtonType.Blue)
            }, data);
            _messageBus.Publish(new ShowPopupMessage(this, config));


            // A single empty parameter dictionary is shared by every reward action.
            Dictionary<GlobalActionParam, object> globalActionParam = new Dictionary<GlobalActionParam, object>();
            // Null rewards run no actions and leave action_params as an empty list.
            if (_payment.Rewards != null)
            {
                foreach (IAction action in _payment.Rewards)
                {
                    action.Execute(globalActionParam);
                    _actionParams.Add(action.GetParams());
                }
            }
			VOPaymentConfig packageConfig = _paymentManager.GetPaymentConfig(_payment.PackageId);
			// If no config exists for the package id, the starter packs are left in place.
			if (packageConfig != null && packageConfig.PackageType == PaymentItemCategory.starter) {
				RemoveStarterPacksCommand cmd = new RemoveStarterPacksCommand ();
				cmd.Execute ();
			}
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
			data.Add("payment_id", _payment.Id);
            data.Add("action_params", _actionParams);
        }

        public override string CommandName
        {
            get { return "fetchPayedPremium"; }
        }
    }
}
