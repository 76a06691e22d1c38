/*
 * A bus message asking to switch to the daily map, with an optional callback that DailyMapManager
 * sets to OnSwitched.
 */
using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.DailyMap.Messages
{
    public class SwitchToDailyMapMessage : MessageBase
    {
        public SwitchToDailyMapMessage(object sender, Action callback = null) : base(sender)
        {
            Callback = callback;
        }

        public Action Callback { get; private set; }
    }
}
