/*
 * A price made of several IBasePrice parts. It reports the Composite type and takes its icon and
 * tooltip from the first part.
 */
using System;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Payment
{
    [Serializable]
    public class VOCompositePrice : IBasePrice
    {
        public VOCompositePrice()
        {
            
        }
        public uint Amount { get; set; }
        public PriceType Type { get { return PriceType.Composite; } }
        public List<IBasePrice> Prices { get; set; }

        public Sprite GetIcon()
        {
            // Prices must hold at least one entry: First() throws on an empty list, and on a null
            // list as well.
            return this.Prices.First().GetIcon();
        }

        public IToolTipConfig GetToolTipConfig(PriceToolTipTrigger trigger)
        {
            return this.Prices.First().GetToolTipConfig(trigger);
        }
    }
}
