/*
 * Base command for paying a price from the player's balance. It selects a price, validates it,
 * deducts it when executed, and interprets the server's reply. With a single price, validation
 * checks the balance on the client; when more than one price option is given, that check is
 * skipped. ExecuteCommand pays through Balance and sends the returned value as price_payed.
 * ActionDone parses the result into a PaymentResponse and either publishes PaymentSuccessMessage
 * or calls OnFail, which maps each PaymentFailure to an error popup, an insufficient-balance
 * alert, or navigation to the premium shop. UserLevel and Balance must be set before validation.
 */
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;
using System.Linq;
using System;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Core.WebServices;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment.Premium;

namespace GalsaNia.Quatatia.Payment.Requests
{
    public abstract class BasePaymentRequest<TRequest> : AbstractCommand, IPaymentRequest where TRequest : IPaymentRequest
    {
        protected IBasePrice _selectedPrice = null;
        protected bool _confirmPremiumCurrencyOnly = false;
        /// <summary>
        /// Quantity multiplier applied to the selected price when checking, paying and displaying
        /// it.
        /// </summary>
        protected uint _amount = 1;
        protected IEnumerable<IBasePrice> _priceOptions = null;
        protected bool _skipValidateStep = false;

        /// <summary>
        /// Whatever Balance.PayPrice returns; it is sent to the server as price_payed.
        /// </summary>
        private object _pricePayed;

        public BasePaymentRequest(IBasePrice price, uint amount = 1)
        {
            SelectPrice(price);

            _amount = amount;
        }

        /// <summary>
        /// prices must be non-empty, because First throws on an empty sequence. With two or more
        /// options, the first one is selected and client-side balance validation is skipped.
        /// </summary>
        public BasePaymentRequest(IEnumerable<IBasePrice> prices, uint amount = 1)
        {
            _priceOptions = prices;
            _amount = amount;
            _skipValidateStep = _priceOptions.Count() > 1;

            SelectPrice(_priceOptions.First());
        }

        public IUserLevelProvider UserLevel { get; set; }
        public IBalanceProvider Balance { get; set; }

        public PaymentResponse Response { get; private set; }

        protected override void ValidateExecution()
        {
            ValidatePrice();
        }

        protected void SelectPrice(IBasePrice price)
        {
            _selectedPrice = price;
        }

        /// <summary>
        /// Order matters: a missing price fails first; otherwise the balance check runs only when
        /// it is not skipped, and the skipped path counts as validated straight away.
        /// </summary>
        protected void ValidatePrice()
        {
            if (_selectedPrice == null)
            {
                Logger.Log("[Payment:r]ValidatePrice(): price was null!", LogLevel.ERROR);

                OnFail(PaymentFailure.NoPriceSelected);
            }
            else if (!_skipValidateStep)
            {
                ValidatePriceOnClient();
            }
            else
            {
                OnValidatePriceSuccess();
            }
        }
        /// <summary>
        /// If either provider is missing, OnFail reports Invalid and an exception is then thrown.
        /// Any result of HasSufficientBalance other than None goes to OnFail and returns false.
        /// </summary>
        protected bool ValidatePriceOnClient(IPrice price = null)
        {
            if (UserLevel == null || Balance == null)
            {
                OnFail(PaymentFailure.Invalid);
                throw new Exception("Payment Error: UserLevelProvider or BalanceProvider not set!");
            }

            PaymentFailure result = Balance.HasSufficientBalance(_selectedPrice, _amount);

            if (result != PaymentFailure.None)
            {
                OnFail(result);
                return false;
            }

            OnValidatePriceSuccess();

            return true;
        }

        /// <summary>
        /// Virtual hook; the default implementation just marks execution as validated.
        /// </summary>
        protected virtual void OnValidatePriceSuccess()
        {
            ExecutionValidated();
        }

        protected override void ExecuteCommand()
        {
            // Needs Balance to be set; the amount is deducted for the selected price times
            // _amount.
            _pricePayed = Balance.PayPrice(_selectedPrice, _amount);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("price_payed", _pricePayed);
        }

        public override void ActionDone(ExecutionBatchResult result)
        {
            base.ActionDone(result);

            PaymentResponse response = new PaymentResponse();

            // The raw result data is turned into compact JSON and populated into the new response
            // before it is evaluated.
            Converter.PopulateObject(response, result.data.ToString(Newtonsoft.Json.Formatting.None), false);

            OnPerformPurchaseResult(response);

        }

        protected void OnPerformPurchaseResult(PaymentResponse response)
        {
            Response = response;
            response.Request = this;
            // Both branches end in OnPurchasePerformed: success reaches it through
            // OnPerformPurchaseSuccess before the success message is published, and failure calls
            // it after OnFail.
            if (response.Result == PaymentResultIdent.Success)
            {
                OnPerformPurchaseSuccess(response);

                _messageBus.Publish(new PaymentSuccessMessage(this, this));
            }
            else
            {
                OnFail(response.ErrorReason, response.Exception);
                OnPurchasePerformed();
            }
        }

        protected void OnPerformPurchaseFault(WebError error)
        {
            Logger.Log("[Payment:r]Purchase fault: " + error.message, LogLevel.ERROR);

            OnFail(PaymentFailure.Connection);
            OnPurchasePerformed();
        }

        protected void OnPerformPurchaseSuccess(PaymentResponse response)
        {
            Logger.Log("[Payment:r]Payment successful!", LogLevel.ERROR);

            OnPurchasePerformed();
        }

        /// <summary>
        /// Hook for subclasses, run once per finished purchase whether it succeeded, failed, or hit
        /// a connection fault.
        /// </summary>
        protected virtual void OnPurchasePerformed()
        {

        }

        protected void OnFail(PaymentFailure paymentFailure)
        {
            OnFail(paymentFailure, null);
        }

        protected void OnFail(PaymentFailure paymentFailure, string detail)
        {
            // Defaults to an unknown-failure text under the general error title; the cases below
            // may replace the message.
            string message = Loca.Get("purchase_fail_unknown");
            string title = Loca.Get("general_error");

            ShowPopupMessage externalMessage = null;

            switch (paymentFailure)
            {
                case PaymentFailure.Connection:
                    Logger.Log("[Payment:r]Connection failure occured: " + detail, LogLevel.ERROR);
                    // A non-empty detail replaces the default message; a null or empty detail
                    // keeps it.
                    if (detail != null && detail.Length > 0) message = detail;
                    break;
                case PaymentFailure.Balance:
                    Logger.Log("[Payment:r]Insufficient balance!", LogLevel.ERROR);

                    // If the balance provider returns an alert, it is published instead of the
                    // generic error popup.
                    externalMessage = Balance.ShowInsufficientAlert(_selectedPrice, _amount, paymentFailure);
                    break;

                case PaymentFailure.BalancePremium:
                    // Opens the premium shop and returns, so no error popup is shown for a missing
                    // premium balance.
                    _messageBus.Publish(new Navigate(this, typeof(PremiumShopWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowPremium));
                    return;

                case PaymentFailure.Level:
                    Logger.Log("[Payment:r]Level requirements not met!", LogLevel.ERROR);
                    message = Loca.Get("purchase_fail_level");
                    break;
                case PaymentFailure.MissingProducts:
                    Logger.Log("[Payment:r]Missing products!", LogLevel.ERROR);
                    message = Loca.Get("purchase_missing_products");
                    break;
                default:
                    Logger.Log("[Payment:r]Error occured: " + paymentFailure + "! Detail: " + detail, LogLevel.ERROR);
                    if (detail != null && detail.Length > 0) message = detail;
                    break;
            }

            if(externalMessage != null)
            {
                _messageBus.Publish(externalMessage);
                return;
            }

            _messageBus.Publish(new ShowErrorMessage(this, message, title));
        }

        private void OnGotoBank(INotification not)
        {
            _messageBus.Publish(new Navigate(this, typeof(BankWindow), NavigateAction.Show, WindowMode.ShowBalance));
        }

        public void ShowConfirmationPopup(string title, string content, NotificationButton.NotificationDelegate OnConfirmed, string icon = null, NotificationDelegate OnClose = null, string confirmationText = "alert_button_yes")
        {
            IEnumerable<IBasePrice> priceAmounts;
            // A composite price is split so each part is shown with the amount applied. Example:
            // 100 coins plus 5 premium with _amount 3 shows two entries of 300 and 15.
            if (_selectedPrice.Type == PriceType.Composite)
            {
                List<IBasePrice> prices = new List<IBasePrice>();
                foreach (var p in ((VOCompositePrice)_selectedPrice).Prices)
                {
                    prices.Add(new PriceAmount(p, _amount));
                }

                priceAmounts = prices;
            }
            else
            {
                priceAmounts = new[] { new PriceAmount(_selectedPrice, _amount) };
            }

            var cfg = NotificationConfigBuilder.CreatePopupNotificationConfig(title, content, OnConfirmed, priceAmounts, icon, OnClose, confirmationText);

            _messageBus.Publish(new ShowPopupMessage(this, cfg));
        }
    }
} // namespace GalsaNia.Quatatia.Payment.Requests
