/*
 * Stores audio clips by name and announces each newly added clip on the message bus.
 */
namespace GalsaNia.Quatatia.Modules.Sound {
    using Core.Resources;
    using Core.Messages;
    using UnityEngine;
    
    public class SoundRepository : Definitions<string, AudioClip>  {
        IMessageBus _messageBus;
        public SoundRepository(IMessageBus messageBus) {
            _messageBus = messageBus;
        }

        internal void Add(string p, AudioClip sound) {
            AddDefinition(p, sound);
            // Publishing after AddDefinition means listeners that receive the ResourceMessage can
            // already look the clip up.
            _messageBus.Publish(new ResourceMessage(this,p));
        }
    }
}
