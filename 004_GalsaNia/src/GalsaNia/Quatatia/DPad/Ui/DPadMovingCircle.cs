using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.DPad.Ui
{
    /// <summary>
    /// Moving circle under finger
    /// </summary>
    public class DPadMovingCircle : MonoBehaviour
    {
        /// <summary>
        /// Subscription tokens
        /// </summary>
        List<MessageSubscriptionToken> _tokens;

        /// <summary>
        /// Spring constant
        /// </summary>
        public float Spring = 0.1f;

        /// <summary>
        /// DPad message
        /// </summary>
        DPadUsedMessage _message;

        /// <summary>
        /// Start this instance.
        /// </summary>
        public void Start()
        {
            _tokens = new List<MessageSubscriptionToken>();
            IMessageBus _bus = ServiceLocator.Instance.GetService<IMessageBus>();
            _tokens.Add(_bus.Subscribe<DPadEndedMessage>(OnDPadEnded));
            _tokens.Add(_bus.Subscribe<DPadUsedMessage>(OnDPadUsed));

            var m = System.Math.Min(Screen.width, Screen.height);
            ((RectTransform)transform).sizeDelta = new Vector2(m / 12f, m / 12f);
        }

        /// <summary>
        /// Raised when dpad is used
        /// </summary>
        /// <param name="m">Message</param>
        private void OnDPadUsed(DPadUsedMessage m)
        {
            this._message = m;
            // Reset to the world origin here; Update then places it by local offset from the next
            // frame.
            transform.position = new Vector3(0f,0f);
        }

        /// <summary>
        /// Raised when dpad ended
        /// </summary>
        /// <param name="obj">Message</param>
        private void OnDPadEnded(DPadEndedMessage obj)
        {
            
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update()
        {
            if (_message != null)
            {
                if (!_message.Active)
                {
                    _message = null;
                    return;
                }
                // Follows the finger's absolute drag, measured as an offset from the parent.
                transform.localPosition = _message.AbsoluteDelta;
            }
            else
            {
                // After release it springs back to the parent: each frame removes deltaTime times
                // Spring of the offset, capped at all of it. At 60 fps with Spring 0.1 that is
                // about 0.17% per frame.
                transform.localPosition -= transform.localPosition * System.Math.Min(1.0f, Time.deltaTime * Spring);
            }
        }

        /// <summary>
        /// OnDestroy this instance.
        /// </summary>  
        public void OnDestroy()
        {
            if (_tokens == null)
            {
                return;
            }
            for (int i = 0; i < _tokens.Count; i++)
            {
                _tokens[i].Dispose();
            }
        }
    }
}
