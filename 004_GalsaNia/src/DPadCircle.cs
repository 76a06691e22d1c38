using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

/// <summary>
/// Circle in the middle of the DPad
/// </summary>
public class DPadCircle : MonoBehaviour
{
    /// <summary>
    /// Subscription tokens
    /// </summary>
    List<MessageSubscriptionToken> _tokens;

    /// <summary>
    /// Animation time
    /// </summary>
    public float AnimationTime;

    /// <summary>
    /// Determines wheter or not the dpad is triggered
    /// </summary>
    bool _active;

    /// <summary>
    /// Scale of the wobble
    /// </summary>
    float _scale;

    /// <summary>
    /// Wobble
    /// </summary>
    GalsaNia.Quatatia.DPad.Ui.DPadWobble _wobble;

    /// <summary>
    /// Start this instance.
    /// </summary>
    public void Start()
    {
        _tokens = new List<MessageSubscriptionToken>();
        IMessageBus bus = ServiceLocator.Instance.GetService<IMessageBus>();
        _tokens.Add(bus.Subscribe<DPadUsedMessage>(OnDPadStarted));
        _tokens.Add(bus.Subscribe<DPadEndedMessage>(OnDPadEnded));
        _tokens.Add(bus.Subscribe<DPadClickedMessage>(OnDPadClicked));

        var m = System.Math.Min(Screen.width, Screen.height);
        ((RectTransform)transform).sizeDelta = new Vector2(m / 10f, m / 10f);

        _active = false;
        // Hidden at start and grown by Update once a drag begins.
        transform.localScale = new Vector3(0, 0);
        _scale = 0;
        _wobble = GetComponent<GalsaNia.Quatatia.DPad.Ui.DPadWobble>();
    }

    /// <summary>
    /// Raised when dpad clicked
    /// </summary>
    /// <param name="obj">Message</param>
    void OnDPadClicked(DPadClickedMessage obj)
    {
        // A click wobbles only while a drag is showing the circle.
        if (_active)
        {
            _wobble.Trigger();
        }
    }

    /// <summary>
    /// Raised when dpad ended
    /// </summary>
    /// <param name="obj">Message</param>
    private void OnDPadEnded(DPadEndedMessage obj)
    {
        // An end flagged as cooldown keeps the circle shown and any wobble running.
        if (!obj.Cooldown)
        {
            _active = false;
            _wobble.Cancel();
        }
    }

    /// <summary>
    /// Raised when dpad started
    /// </summary>
    /// <param name="m">Message</param>
    private void OnDPadStarted(DPadUsedMessage m)
    {
        _active = true;
        transform.position = m.StartPosition;
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        // Scale moves toward 1 while active and toward 0 otherwise, taking AnimationTime seconds
        // from end to end; a zero AnimationTime snaps it.
        _scale = _active ? System.Math.Min(1.0f, _scale + Time.deltaTime / AnimationTime) : System.Math.Max(0.0f, _scale - Time.deltaTime / AnimationTime);
        // The wobble drives the scale while it runs, so the fade does not overwrite it.
        if (!_wobble.Active)
        {
            transform.localScale = new Vector3(_scale, _scale);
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
