/*
 * Reports player presence in a world trigger area over the message bus, looking the bus up on each
 * call. Disabling the trigger publishes the same "not inside" message as an exit, so listeners
 * reset even if no exit callback arrives.
 */
using UnityEngine;

using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Atmo.Trigger
{
	public class WorldTrigger : MonoBehaviour, IPlayerTriggerHandler
    {
        public string Id;

        public void OnDisable()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new PlayerEnteredWorldTriggerMessage(this, false));
        }

        public void OnPlayerEnterTrigger()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new PlayerEnteredWorldTriggerMessage(this, true));
        }

        public void OnPlayerExitTrigger()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new PlayerEnteredWorldTriggerMessage(this, false));
        }
    }
}
