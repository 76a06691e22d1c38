/*
 * Listens on the message bus for a dialogue player starting, then spawns a bubble view from the
 * prefab under this transform and hands it the player. The subscription made in Awake is disposed
 * in OnDestroy, so no callback reaches a destroyed object.
 */
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Dialogues.Scripts
{
    using GalsaNia.Core.Messages;
    using Messages;

    public class DialogueUI : MonoBehaviour
    {
        public DialogueViewModel BubblePrefab;

        private MessageSubscriptionToken _startedToken;
        
        public void Awake()
        {
            var bus = ServiceLocator.Instance.GetService<IMessageBus>();
            _startedToken = bus.Subscribe<DialoguePlayerStartedMessage>(OnDialoguePlayerStarted);
        }

        private void OnDestroy()
        {
            if (_startedToken != null)
            {
                _startedToken.Dispose();
                _startedToken = null;
            }
        }

        private void OnDialoguePlayerStarted(DialoguePlayerStartedMessage msg)
        {
            if(BubblePrefab != null)
            {
                var bubble = Instantiate(BubblePrefab);
                // With worldPositionStays set to false, the bubble keeps the prefab's local layout
                // relative to this parent rather than its world position.
                bubble.transform.SetParent(transform, false);
                bubble.Init(msg.Player);
            }
        }
    }
}
