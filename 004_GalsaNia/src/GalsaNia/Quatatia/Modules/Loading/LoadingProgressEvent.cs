/*
 * Message reporting progress for one loading type. LoadingMonitor adds Progress to the current
 * value and MaxUpdate to the total, so the defaults of 1 and 0 count one step without changing the
 * total; AdditionalInformation replaces the shown detail text.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using System;

namespace GalsaNia.Quatatia.Modules.Loading
{
    public class LoadingProgressEvent : MessageBase
    {
        public LoadingProgressEvent(object sender, LoadingType loadingType, float progress = 1, float maxUpdate = 0, string additionalInformation = "") : base(sender)
        {
            LoadingType = loadingType;
            Progress = progress;
            MaxUpdate = maxUpdate;
            AdditionalInformation = additionalInformation;
        }

        public LoadingType LoadingType { get; private set; }
        public float Progress { get; private set; }
        public float MaxUpdate { get; private set; }

        public string AdditionalInformation { get; private set; }
    }
}
