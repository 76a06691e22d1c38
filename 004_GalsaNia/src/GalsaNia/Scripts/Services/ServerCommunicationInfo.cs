/*
 * Shows a spinning icon while WaitingForServerCommunicationMessage reports a pending request, and
 * hides it when the wait ends. The icon starts hidden; while it is shown, Rotate turns it 5
 * degrees every 0.1 seconds. The subscription token is disposed on destruction.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Scripts.Services
{
    public class ServerCommunicationInfo : MonoBehaviour
    {
        public Image Icon;

        private MessageSubscriptionToken _waitingToken;

        void Awake()
        {
            _waitingToken = ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<WaitingForServerCommunicationMessage>(OnWaitingChanged);
            Icon.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            if (_waitingToken != null)
            {
                _waitingToken.Dispose();
                _waitingToken = null;
            }
        }

        void OnWaitingChanged(WaitingForServerCommunicationMessage obj)
        {
            if (obj.Waiting)
            {
                Icon.gameObject.SetActive(true);
                InvokeRepeating("Rotate", 0.0f, 0.1f);
            }
            else
            {
                // CancelInvoke without arguments stops every invoke on this component, including
                // Rotate calls stacked by repeated true messages.
                CancelInvoke();
                Icon.gameObject.SetActive(false);
            }
        }

        void Rotate()
        {
            Icon.rectTransform.Rotate(Vector3.forward, -5.0f);
        }
    }
}
