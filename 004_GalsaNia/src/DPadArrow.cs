/*
 * Shows an arrow that points the way the dpad is being dragged and stretches with the drag length.
 * Start subscribes to the dpad used and ended messages, sizes the arrow from the screen and hides
 * it. OnDPadUsed keeps the message, shows the arrow at the touch start and collapses its scale.
 * Update then reads the message's Delta every frame until the message reports inactive. OnDestroy
 * disposes the subscriptions.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

/// <summary>
/// Dpad arrow to show direction
/// </summary>
public class DPadArrow : MonoBehaviour
{
    /// <summary>
    /// Subscription tokens
    /// </summary>
    List<MessageSubscriptionToken> _tokens;

    /// <summary>
    /// Mesage
    /// </summary>
    DPadUsedMessage _message;

    /// <summary>
    /// Start this instance.
    /// </summary>
    public void Start()
    {
        _tokens = new List<MessageSubscriptionToken>();
        IMessageBus bus = ServiceLocator.Instance.GetService<IMessageBus>();
        _tokens.Add(bus.Subscribe<DPadEndedMessage>(OnDPadEnded));
        _tokens.Add(bus.Subscribe<DPadUsedMessage>(OnDPadUsed));

        // Side length is the shorter screen side divided by 1.6, so a 1080x1920 screen gives a 675
        // by 675 arrow.
        var m = System.Math.Min(Screen.width, Screen.height);
        ((RectTransform)transform).sizeDelta = new Vector2(m / 1.6f, m / 1.6f);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Raised when dpad used
    /// </summary>
    /// <param name="m">Message</param>
    void OnDPadUsed(DPadUsedMessage m)
    {
        this._message = m;
        this.gameObject.SetActive(true);
        // Zero scale keeps the arrow invisible until the first Update sizes it from Delta.
        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        transform.position = m.StartPosition;
    }

    /// <summary>
    /// Raised when dpad ended
    /// </summary>
    /// <param name="obj">Message</param>
    private void OnDPadEnded(DPadEndedMessage obj)
    {
        this.gameObject.SetActive(false);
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
                // Dropping the message stops further updates, but the arrow stays visible until a
                // DPadEndedMessage hides it.
                _message = null;
                return;
            }
            var m = _message.Delta.magnitude;
            // Width is a third of the length, so a delta of magnitude 3 gives scale (1, 3, 3).
            transform.localScale = new Vector3(m / 3.0f, m, m);
            // Skipping a zero-length delta avoids dividing by zero below.
            if (m > float.Epsilon)
            {
                // Asin of x over length gives an angle in [-90, 90] degrees. For Delta (1, 0) that
                // is 90, and since y is not positive the rotation below becomes 270.
                var angle = Mathf.Asin(_message.Delta.x / m);
                // Guards against rounding that pushes the ratio just past ±1.
                if (!float.IsNaN(angle))
                {
                    transform.localRotation = _message.Delta.y > 0 ? Quaternion.Euler(0, 0, -angle * (float)(180.0f / System.Math.PI)) : Quaternion.Euler(0, 0, angle * (float)(180.0f / System.Math.PI) + 180);
                }
            }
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
