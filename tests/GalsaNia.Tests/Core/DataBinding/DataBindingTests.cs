/*
 * Tests Observable values and their untyped IObservable interface. Every assignment raises
 * ValueChanged, even one that repeats the value. A view can read and write through the interface.
 * A write made from inside a change handler is ignored, and a handler that throws does not block
 * later writes. A value of the wrong type is refused and the old value kept.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.DataBinding;
using Xunit;

namespace GalsaNia.Tests.Core.DataBinding
{
    public class DataBindingTests
    {
        private class ShopViewModel : ViewModel
        {
            public readonly Observable<int> Coins = new Observable<int>(10);
        }

        /// <summary>
        /// A view that shows one value and writes back what the player enters, knowing the value
        /// only as an IObservable.
        /// </summary>
        private class Label
        {
            private readonly IObservable _source;
            public readonly List<object> Shown = new List<object>();

            public Label(IObservable source)
            {
                _source = source;
                // Reads the value back through the interface on each change, so Shown holds what
                // the label would display.
                _source.ValueChanged += () => Shown.Add(_source.GetValue());
            }

            public void Enter(object value)
            {
                _source.SetValue(value);
            }
        }

        [Fact]
        public void A_view_bound_to_a_view_model_shows_each_change_and_writes_back()
        {
            var model = new ShopViewModel();
            var coins = new Label(model.Coins);

            model.Coins.Value = 25;
            // Assigning the same 25 again still raises ValueChanged, which is why 25 appears twice
            // in Shown.
            model.Coins.Value = 25;
            coins.Enter(7);
            // The implicit conversion from Observable<int> to int reads the current value.
            int held = model.Coins;

            Assert.Equal(new object[] { 25, 25, 7 }, coins.Shown);
            Assert.Equal(7, held);
        }

        [Fact]
        public void A_write_from_inside_a_change_handler_is_dropped()
        {
            var title = new Observable<string>("Shop");
            var calls = 0;
            title.ValueChanged += () =>
            {
                calls++;
                // This nested write is dropped, so the value stays as assigned and the handler is
                // not re-entered: two writes give two calls.
                title.Value = title.Value.ToUpper();
            };

            title.Value = "Market";
            title.Value = "Bazaar";

            Assert.Equal("Bazaar", title.Value);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void A_change_handler_that_throws_does_not_block_later_writes()
        {
            var coins = new Observable<int>(1);
            var failing = true;
            coins.ValueChanged += () =>
            {
                if (failing)
                {
                    failing = false;
                    throw new InvalidOperationException();
                }
            };

            // The handler's exception reaches the writer, yet the next write still goes through.
            Assert.Throws<InvalidOperationException>(() => coins.Value = 2);
            coins.Value = 3;

            Assert.Equal(3, coins.Value);
        }

        [Fact]
        public void A_value_of_the_wrong_type_is_refused_and_the_value_kept()
        {
            var coins = new Observable<int>(3);
            IObservable bound = coins;

            // A string can't be cast to int, and null can't be unboxed to int, so both writes
            // throw and 3 is kept.
            Assert.Throws<InvalidCastException>(() => bound.SetValue("three"));
            Assert.Throws<NullReferenceException>(() => bound.SetValue(null));
            Assert.Equal(3, bound.GetValue());
        }
    }
}
