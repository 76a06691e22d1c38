using System;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;

/// <summary>
/// Floating label that holds, fades and scrolls, then destroys itself.
/// </summary>
[RequireComponent(typeof(Text))]
public class ScrollingTextBehavior : MoveToGameObject
{
    private Text _label;
    private Color _color;
    private Color _targetColor;
    private readonly Color _invisibleColor = new Color(0f, 0f, 0f, 0f);
    private float _fadeTime;
    private float _scrollingDistance;
    private IScrollingMessageStateProvider _state;
    private float _startTime;
    private const float NonFadingTime = 0.5f;
    private float _scrollOffset;
	private Vector2 _fixOffset;
    public Image Icon;

    // M and C form the linear function with y-intercept C and slope M for the strings' alpha over time
    private const float MNonFading = 1 / (1 - NonFadingTime);
    private const float CNonFading = -(NonFadingTime) / (1 - NonFadingTime);
    // static to not break the clean english language key, and because the key is not likely to change since LOCA is used 
    private static ILocalization _localization;

    public void Init(IScrollingMessageData data, RectTransform rootCanvasRect)
    {
        RootCanvasRect = rootCanvasRect;
        _color = data.StartColor;
        _targetColor = data.EndColor;
        _fadeTime = data.Time;
        _scrollingDistance = data.ScrollDistance;
        _state = data.State;
        _fixOffset = data.FixOffset;

        // This subscribes to the state's Kill event; with ScrollingMessageStateProvider the
        // handler is discarded.
        _state.Kill += OnKill;

        _label = gameObject.GetComponent<Text>();
        _label.color = _color;
        _label.text = GetText(_state.Text);

        if (data.Icon == null)
        {
            this.Icon.gameObject.SetActive(false);
        }
        else
        {
            this.Icon.sprite = data.Icon;
        }
    }

    private string GetText(string text)
    {
        // Looked up lazily and kept static, so one service instance serves all labels.
        if(_localization == null){
            _localization = ServiceLocator.Instance.GetService<ILocalization>();
        }
        // Unknown keys are shown as the raw text.
        if (_localization == null || !_localization.HasKey(text))
            return text;
        return _localization.GetString(text);
    }

    private void OnKill(object sender, EventArgs e)
    {
        Destroy();
    }

    public void Awake()
    {
        base.Awake();
        _doScale = true;

        _startTime = Time.time;
    }

    public void Update()
    {
        // Re-localised every frame, so text changes in the state show up.
        _label.text = GetText(_state.Text);
        // A zero or negative time never fades, scrolls or self-destroys.
        if (_fadeTime <= 0)
        {
            return;
        }

        float path = (Time.time - _startTime) / _fadeTime;
        // Let the text first stand still fore some time and then fade in the second part of the fade path

        float alpha = Math.Max(0, path * MNonFading + CNonFading);

        // Sine easing on alpha; e.g. at path 0.75, alpha is 0.5 and the colour is about 71% of the
        // way to the end colour.
        _label.color = Color.Lerp(_color, _targetColor, (float)Math.Sin(alpha * (Math.PI / 2)));
        Icon.color = Color.Lerp(Color.white, _invisibleColor, (float)Math.Sin(alpha * (Math.PI / 2)));

        // Scrolling starts at once, unlike the fade, and eases out to the full distance.
        _scrollOffset = (float)(_scrollingDistance * Math.Sin(path * (Math.PI / 2)));

        // Destroy AFTER we have faded - the manager handles us not fading
        if (Time.time > _startTime + _fadeTime)
        {
            Destroy();
        }
    }

    private void Destroy()
    {
        // Detached first so the parent no longer lists it during the deferred Destroy.
        transform.SetParent(null);
        UnityEngine.Object.Destroy(gameObject);
    }

    protected override Vector2 GetScreenSpaceOffset()
    {
        // Offsets scale with camera zoom to keep a constant distance on the map.
        return new Vector2(_fixOffset.x * _camera.Zoom, (_fixOffset.y + _scrollOffset) * _camera.Zoom);
    }

    protected override Vector3 GetWorldPosition()
    {
        return _state.WorldPosition;
    }

    protected override float Scale
    {
        get
        {
            return _camera.Zoom;
        }
    }
}
