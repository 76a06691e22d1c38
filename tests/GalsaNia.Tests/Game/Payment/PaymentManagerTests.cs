using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using Xunit;

namespace GalsaNia.Tests.Game.Payment
{
    public class PaymentManagerTests
    {
        /// <summary>
        /// The failure names the currency that is short: a payment request shows the bank alert
        /// for Balance and opens the premium shop for BalancePremium.
        /// </summary>
        [Theory]
        [InlineData(Currency.Default, 50u, 2u, PaymentFailure.None)]
        [InlineData(Currency.Default, 51u, 2u, PaymentFailure.Balance)]
        [InlineData(Currency.Premium, 10u, 1u, PaymentFailure.None)]
        [InlineData(Currency.Premium, 5u, 3u, PaymentFailure.BalancePremium)]
        public void HasSufficientBalance_names_the_currency_that_is_short(Currency currency, uint price, uint amount, PaymentFailure expected)
        {
            var manager = new PaymentManager(new MessageBus());
            manager.RegisterValidator(manager, PriceType.Balance);
            manager.Balance = new Balance(100, 10);

            Assert.Equal(expected, manager.HasSufficientBalance(new VOPrice(price, currency), amount));
        }
    }
}
