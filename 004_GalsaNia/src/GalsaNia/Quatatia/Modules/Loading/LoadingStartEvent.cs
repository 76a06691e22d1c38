/*
 * Message that starts tracking one loading type with Max as its initial total; LoadingMonitor
 * ignores a second start for a type it already tracks.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Loading.Scripts;

namespace GalsaNia.Quatatia.Modules.Loading
{
    public class LoadingStartEvent : MessageBase
    {
        public LoadingStartEvent(object sender, LoadingType loadingType, float max) : base(sender)
        {
            LoadingType = loadingType;
            Max = max;
        }

        public LoadingType LoadingType { get; private set; }
        public float Max { get; private set; }
    }
}
