// Stands in for LeanTween: starts tweens and moves them each frame on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A tween waits its delay, takes its start value, then moves to its end over its time (scaled
/// game time) along its easing curve, and calls onComplete once at the end. A tween whose object
/// was destroyed is dropped.
/// </summary>
public static class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static LeanTweenRunner _runner;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.Value, gameObject, new Vector3(to, 0f, 0f), time);
        tween.setFrom(new Vector3(from, 0f, 0f));
        tween.onUpdateFloat = callOnUpdate;
        return Add(tween);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Move, gameObject, to, time));
    }

    /// <summary>Moves along cubic curves given four points each: start, two handles, end.</summary>
    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        if (to == null || to.Length < 4 || to.Length % 4 != 0)
        {
            throw new ArgumentException("A curved path needs four points per curve.", "to");
        }
        var tween = new LTDescr(LTDescr.Kind.MoveBezier, gameObject, to[to.Length - 1], time);
        tween.path = (Vector3[])to.Clone();
        return Add(tween);
    }

    /// <summary>Moves along a smooth curve through to[1]..to[^2]; the first and last points only steer it.</summary>
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.MoveSpline, gameObject, to[to.Length - 2], time);
        tween.spline = new LTSpline(to);
        return Add(tween);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveLocal, gameObject, to, time));
    }

    /// <summary>Moves the anchored position's x.</summary>
    public static LTDescr moveX(RectTransform rectTrans, float to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.MoveAnchoredX, rectTrans.gameObject, new Vector3(to, 0f, 0f), time);
        tween.rect = rectTrans;
        return Add(tween);
    }

    /// <summary>Moves the anchored position's y.</summary>
    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.MoveAnchoredY, rectTrans.gameObject, new Vector3(0f, to, 0f), time);
        tween.rect = rectTrans;
        return Add(tween);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, to, time));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    /// <summary>Turns the local rotation to the given euler angles.</summary>
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.RotateLocal, gameObject, to, time));
    }

    /// <summary>Turns by add degrees about a world axis.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.RotateAround, gameObject, axis, time);
        tween.angle = add;
        return Add(tween);
    }

    /// <summary>Turns by add degrees about an axis of the object's own space.</summary>
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.RotateAroundLocal, gameObject, axis, time);
        tween.angle = add;
        return Add(tween);
    }

    /// <summary>Stops the object's tweens where they are, without calling onComplete.</summary>
    public static void cancel(GameObject gameObject)
    {
        _tweens.RemoveAll(t => t.target == gameObject);
    }

    /// <summary>Holds every running tween until resumeAll; tweens started later run.</summary>
    public static void pauseAll()
    {
        foreach (var tween in _tweens)
        {
            tween.paused = true;
        }
    }

    public static void resumeAll()
    {
        foreach (var tween in _tweens)
        {
            tween.paused = false;
        }
    }

    private static LTDescr Add(LTDescr tween)
    {
        if (_runner == null)
        {
            // The engine was reset (or never ran a tween): tweens of the old scene go with it.
            _tweens.Clear();
            var host = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(host);
            _runner = host.AddComponent<LeanTweenRunner>();
        }
        tween.createdFrame = Time.frameCount;
        _tweens.Add(tween);
        return tween;
    }

    /// <summary>Advances every tween by deltaTime seconds; a tween starts moving the frame after it was made.</summary>
    internal static void Step(float deltaTime)
    {
        foreach (var tween in _tweens.ToList())
        {
            if (!_tweens.Contains(tween))
            {
                continue;
            }
            if (tween.target == null)
            {
                _tweens.Remove(tween);
                continue;
            }
            if (tween.paused || tween.createdFrame == Time.frameCount)
            {
                continue;
            }
            tween.passed += deltaTime;
            if (tween.passed < tween.delay)
            {
                continue;
            }
            if (!tween.started)
            {
                tween.Begin();
            }
            float share = tween.time > 0f ? Mathf.Clamp01((tween.passed - tween.delay) / tween.time) : 1f;
            tween.Apply(share >= 1f ? 1f : LeanTweenEasing.Ease(tween.tweenType, share));
            if (share >= 1f)
            {
                _tweens.Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }
}

/// <summary>The hidden object whose Update drives LeanTween.</summary>
internal class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.Step(Time.deltaTime);
    }
}
