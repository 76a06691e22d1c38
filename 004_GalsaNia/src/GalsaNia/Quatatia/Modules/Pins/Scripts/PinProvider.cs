/*
 * Base for scene objects that own pins. Awake resolves the message bus and the instance manager,
 * and subclasses supply the offsets and the click handling. ShowPin and HidePin set this provider
 * on the config and ask PinUIRenderManager whether the config is visible. They publish a message
 * only when that state would change.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Pins.Scripts
{
    public abstract class PinProvider : MonoBehaviour, IPinProvider
    {
        protected IMessageBus _messageBus;

        protected IInstanceManager _instanceManager;

        public abstract float GetOffsetX();
        public abstract float GetOffsetY();
        public abstract void PinClicked(PinConfig config);

        public void Awake()
        {
            Init();
        }

        /// <summary>
        /// Subclasses that override this should call the base first, so the services are resolved
        /// before use.
        /// </summary>
        protected virtual void Init()
        {
            _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
        }

        public Vector3 GetPinPosition()
        {
            // Unity's overloaded null check makes a destroyed provider return the origin instead
            // of reading its transform.
            return this != null ? transform.position : Vector3.zero;
        }

        public void ShowPin(PinConfig config)
        {
            // When the current instance is not the player's own, pins without ShowInForeignPark
            // are hidden instead of shown.
            if (!_instanceManager.Current.IsOwn && !config.ShowInForeignPark)
            {
                HidePin(config);
                return;
            }

            config.PinProvider = this;
            if (!PinUIRenderManager.Instance.IsPinVisible(config))
            {
                // The offsets are truncated to int, so 12.7 becomes 12.
                config.OffsetX = (int)GetOffsetX();
                config.OffsetY = (int)GetOffsetY();
                _messageBus.Publish(new ShowPinMessage(this, config));
            }
        }

        public virtual void HidePin(PinConfig config)
        {
            config.PinProvider = this;
            if (PinUIRenderManager.Instance.IsPinVisible(config))
            {
                _messageBus.Publish(new HidePinMessage(this, config));
            }
        }
    }
}
