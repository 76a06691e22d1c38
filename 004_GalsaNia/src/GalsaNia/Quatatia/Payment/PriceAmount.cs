/*
 * Wraps another price with a count. Amount is reported as the wrapped amount multiplied by the
 * count, while type, icon and tooltip come straight from the wrapped price.
 */
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;

namespace GalsaNia.Quatatia.Payment
{
    public class PriceAmount : IBasePrice
    {
        private IBasePrice _price;
        private uint _count;

        public PriceAmount(IBasePrice price, uint count)
        {
            _price = price;
            _count = count;
        }

        public IBasePrice Price
        {
            get { return _price; }
        }

        public uint Count
        {
            get { return _count; }
        }
        public uint Amount
        {
            // uint multiplication, for example 25 × 4 = 100. Assignments to Amount are discarded
            // because the value is always derived.
            get { return _price.Amount * _count; }
            set { }
        }

        public PriceType Type
        {
            get { return _price.Type; }
        }

        public Sprite GetIcon()
        {
            return _price.GetIcon();
        }

        public IToolTipConfig GetToolTipConfig(PriceToolTipTrigger trigger)
        {
            return _price.GetToolTipConfig(trigger);
        }
    }
} // namespace GalsaNia.Quatatia.Payment
