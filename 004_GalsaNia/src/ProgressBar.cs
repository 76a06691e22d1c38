/*
 * Draws a progress bar between a minimum and a maximum, with an optional static second bar. It
 * either scales RectTransforms or sets Image fill amounts, then colours the bar, writes a label
 * and drives an optional particle effect. Assigning a new MaxAmount, CurrentAmount or StaticAmount
 * calls UpdateBar. That applies the value at once, or, with Animate, tweens the drawn value
 * through iTween, which calls OnUpdateTween and OnCompleteTween by name. Awake has to run before
 * any update, because the Foreground RectTransform is cached there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [Serializable]
    public class ProgressBarAnimation
    {
        public float Duration = 1f;

        public iTween.EaseType Easing = iTween.EaseType.linear;
    }

    /// <summary>
    /// Handlers receive the fraction of the target reached while a tween runs, and 1 when it
    /// completes.
    /// </summary>
    public event Action<float> OnTween
    {
        add
        {
            TweenInvoker = (Action<float>)Delegate.Combine(TweenInvoker, value);
        }
        remove
        {
            TweenInvoker = (Action<float>)Delegate.Remove(TweenInvoker, value);
        }
    }

    public ProgressBarFillType FillType;

    public Text FillText;

    public Image StaticForeground;

    public Image Foreground;

    public bool Animate;

    public ProgressBarAnimation AnimationParams;

    public bool ShowAsPercentage;

    public GameObject MovingRefillEffect;

    public bool ShowCustomProgressText;

    public bool BoolInterpolateColor = true;

    /// <summary>
    /// Starts at -1, so a first assignment of 0 still counts as a change and triggers an update.
    /// </summary>
    private float _currentAmount = -1f;

    /// <summary>
    /// The value actually drawn. It trails _currentAmount during a tween and is where the next
    /// tween starts.
    /// </summary>
    private float _internalCurrentAmount;

    private float _minAmount;

    private float _maxAmount;

    private float _staticAmount = -1f;
    public bool Horizontal = true;
    public bool LimitParticleVelocity = true;

    public string CustomProgressText = string.Empty;

    private Color _color = Color.white;

    private Action<float> TweenInvoker;

    private RectTransform _barTrans;

    private RectTransform _staticBarTrans;

    public string ProgressPrefix { get; set; }

    /// <summary>
    /// Unlike the other amounts, setting the minimum does not redraw, so it should be set before
    /// them.
    /// </summary>
    public float MinAmount
    {
        get
        {
            return _minAmount;
        }
        set
        {
            _minAmount = value;
        }
    }

    public float MaxAmount
    {
        get
        {
            return _maxAmount;
        }
        set
        {
            if (_maxAmount != value)
            {
                _maxAmount = value;
                UpdateBar();
            }
        }
    }

    public float CurrentAmount
    {
        get
        {
            return _currentAmount;
        }
        set
        {
            if (_currentAmount != value)
            {
                _currentAmount = value;
                UpdateBar();
            }
        }
    }

    public float StaticAmount
    {
        get
        {
            return _staticAmount;
        }
        set
        {
            if (_staticAmount != value)
            {
                _staticAmount = value;
                UpdateBar();
            }
        }
    }

    public string ProgressLabel
    {
        set
        {
            if (FillText != null)
            {
                FillText.text = value;
            }
        }
    }

    public Color Color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
        }
    }

    private void Awake()
    {
        _barTrans = Foreground.gameObject.GetComponent<RectTransform>();
        if (StaticForeground != null)
        {
            _staticBarTrans = StaticForeground.gameObject.GetComponent<RectTransform>();
        }
    }

    private void OnEnable()
    {
        // Cancels any tween still running on this object. The bar is redrawn only once a positive
        // maximum exists.
        iTween.Stop(gameObject);
        if (MaxAmount > 0f)
        {
            UpdateBar();
        }
    }

    public void UpdateBar()
    {
        if (Animate)
        {
            Tween();
            return;
        }
        _internalCurrentAmount = CurrentAmount;
        UpdateProgress();
    }

    private void Tween()
    {
        // iTween calls the "onupdate" and "oncomplete" methods by name, so OnUpdateTween and
        // OnCompleteTween must keep those names.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from",
                _internalCurrentAmount,
                "to",
                CurrentAmount,
                "onupdate",
                "OnUpdateTween",
                "oncomplete",
                "OnCompleteTween",
                "time",
                AnimationParams.Duration,
                "easetype",
                AnimationParams.Easing));
    }

    private void OnUpdateTween(float currentValue)
    {
        _internalCurrentAmount = currentValue;
        UpdateProgress();
        if (TweenInvoker != null)
        {
            // Reports drawn over target: a target of 50 with 25 drawn gives 0.5. When the target
            // is 0, it reports 1 if the drawn value is also 0, and 0 otherwise.
            TweenInvoker.Invoke(_currentAmount != 0.0 ? _internalCurrentAmount / _currentAmount : _internalCurrentAmount == 0.0 ? 1 : 0);
        }
    }

    private void OnCompleteTween()
    {
        // Stops playing particles when the tween ends, but leaves the effect object active.
        if (MovingRefillEffect != null)
        {
            foreach (ParticleSystem particleSystem in MovingRefillEffect.GetComponentsInChildren<ParticleSystem>())
            {
                if (particleSystem.isPlaying)
                {
                    particleSystem.Stop();
                }
            }
        }
        if (TweenInvoker != null)
        {
            TweenInvoker.Invoke(1f);
        }
    }

    private void UpdateProgress()
    {
        // With min 0, max 200 and 50 drawn, scale is 0.25. A maximum of 0 forces both scales to 0
        // whatever the minimum is. Values beyond max are not clamped, so scale can exceed 1.
        float scale = MaxAmount != 0.0 ? (_internalCurrentAmount - MinAmount) / (MaxAmount - MinAmount) : 0f;
        float staticScale = MaxAmount != 0.0 ? (StaticAmount - MinAmount) / (MaxAmount - MinAmount) : 0f;
        if (FillType == ProgressBarFillType.Scale)
        {
            _barTrans.localScale = Horizontal ? new Vector3(scale, 1f, 1f) : new Vector3(1f, scale, 1f);
            if (_staticBarTrans != null)
            {
                _staticBarTrans.localScale = Horizontal ? new Vector3(staticScale, 1f, 1f) : new Vector3(1f, staticScale, 1f);
            }
        }
        else
        {
            Foreground.fillAmount = scale;
            if (StaticForeground != null)
            {
                StaticForeground.fillAmount = staticScale;
            }
        }
        if (BoolInterpolateColor)
        {
            // Color.Lerp clamps its factor to 0..1, so the bar runs from red when empty to green
            // when full.
            Foreground.color = Color.Lerp(Color.red, Color.green, scale);
        }
        else
        {
            Foreground.color = Color;
        }
        // A set prefix is followed by one space before the numbers.
        string ProgressText = ProgressPrefix != null ? ProgressPrefix + " " : string.Empty;
        if (ShowCustomProgressText)
        {
            ProgressLabel = CustomProgressText;
        }
        else if (ShowAsPercentage)
        {
            // A scale of 0.255 shows as 26%.
            ProgressLabel = string.Format(ProgressText + "{0}%", Mathf.RoundToInt(100f * scale));
        }
        else
        {
            // Both numbers are floored, so 25.7 of 200 reads "25/200".
            ProgressLabel = string.Format(ProgressText + "{0}/{1}", Mathf.FloorToInt(_internalCurrentAmount), Mathf.FloorToInt(MaxAmount));
        }
        if (MovingRefillEffect != null)
        {
            SetMovingEffect();
        }
    }

    /// <summary>
    /// Reads Foreground.fillAmount, which UpdateProgress sets only in the non-Scale fill mode. In
    /// Scale mode the effect follows whatever fill the Image already has.
    /// </summary>
    private void SetMovingEffect()
    {
        MovingRefillEffect.SetActive(true);
        foreach (ParticleSystem particleSystem in MovingRefillEffect.GetComponentsInChildren<ParticleSystem>())
        {
            if (!particleSystem.isPlaying)
            {
                particleSystem.Play();
            }
            if (LimitParticleVelocity)
            {
                if (particleSystem.limitVelocityOverLifetime.enabled)
                {
                    ParticleSystem.LimitVelocityOverLifetimeModule module = particleSystem.limitVelocityOverLifetime;
                    module.limitX = new ParticleSystem.MinMaxCurve(Foreground.fillAmount);
                    module.limitY = new ParticleSystem.MinMaxCurve(Foreground.fillAmount);
                }
                ParticleSystem.VelocityOverLifetimeModule velocityModule = particleSystem.velocityOverLifetime;
                // Velocity over lifetime is switched on only from a fill of 0.8 upward.
                velocityModule.enabled = Foreground.fillAmount >= 0.8f;
            }
        }
        // The effect is stretched along the bar's axis to match the fill.
        if (Horizontal)
        {
            MovingRefillEffect.transform.localScale = new Vector3(Foreground.fillAmount, 1f, 1f);
        }
        else
        {
            MovingRefillEffect.transform.localScale = new Vector3(1f, Foreground.fillAmount, 1f);
        }
    }
}
