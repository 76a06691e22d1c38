// Stands in for LeanTween: the easing curves a tween can follow.
using System;

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutSine,
    easeInOutSine,
    easeOutCubic,
    easeInOutCubic,
    easeInElastic,
    easeOutElastic,
    easeOutBounce,
    easeSpring
}

/// <summary>Maps a tween's share of its time (0 to 1) to its share of the way (0 at start, 1 at the end).</summary>
internal static class LeanTweenEasing
{
    public static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutSine:
                return (float)Math.Sin(t * Math.PI / 2.0);
            case LeanTweenType.easeInOutSine:
                return (float)(0.5 - 0.5 * Math.Cos(t * Math.PI));
            case LeanTweenType.easeOutCubic:
                return 1f - Cube(1f - t);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - Cube(2f - 2f * t) / 2f;
            case LeanTweenType.easeInElastic:
                return 1f - OutElastic(1f - t);
            case LeanTweenType.easeOutElastic:
                return OutElastic(t);
            case LeanTweenType.easeOutBounce:
                return OutBounce(t);
            case LeanTweenType.easeSpring:
                // Swings past the end and settles on it, the swing dying out towards the end.
                return t >= 1f ? 1f : (float)(1.0 - Math.Pow(1.0 - t, 2.0) * Math.Cos(3.0 * Math.PI * t));
            default:
                return t;
        }
    }

    private static float Cube(float x)
    {
        return x * x * x;
    }

    /// <summary>Overshoots and rings around the end, dying out by a factor 2^-10 over the time.</summary>
    private static float OutElastic(float t)
    {
        if (t <= 0f || t >= 1f)
        {
            return t <= 0f ? 0f : 1f;
        }
        return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t * 10.0 - 0.75) * (2.0 * Math.PI / 3.0)) + 1.0);
    }

    /// <summary>Falls to the end and bounces back three times, each bounce lower.</summary>
    private static float OutBounce(float t)
    {
        const float strength = 7.5625f;
        const float span = 2.75f;
        if (t < 1f / span)
        {
            return strength * t * t;
        }
        if (t < 2f / span)
        {
            t -= 1.5f / span;
            return strength * t * t + 0.75f;
        }
        if (t < 2.5f / span)
        {
            t -= 2.25f / span;
            return strength * t * t + 0.9375f;
        }
        t -= 2.625f / span;
        return strength * t * t + 0.984375f;
    }
}
