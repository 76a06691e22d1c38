/*
 * Bus message asking the player's fishing module to start a session at the given fishing spot; the
 * spot's data provider is both the sender and the payload.
 */
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing.Messages
{
    public class StartFishingMessage : MessageBase
    {
        public FishingSpotDataProvider DataProvidser { get; private set; }

        /// <summary>
        /// EntityClicked fills this from the same renderer transform that GetPosition reads.
        /// </summary>
        [System.Obsolete("Position can be gathered in the Dataprovider")]
        public Vector3 TargetPosition { get; private set; }

        public StartFishingMessage(FishingSpotDataProvider dataProvider, Vector3 targetPosition)
            : base(dataProvider)
        {
            this.DataProvidser = dataProvider;
            this.TargetPosition = targetPosition;
        }
    }
}
