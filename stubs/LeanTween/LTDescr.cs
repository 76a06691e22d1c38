// Stands in for LeanTween: LTDescr, one running tween and the settings chained onto it.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        Value,
        Move,
        MoveLocal,
        MoveAnchoredX,
        MoveAnchoredY,
        Scale,
        RotateLocal,
        RotateAround,
        RotateAroundLocal,
        MoveBezier,
        MoveSpline
    }

    /// <summary>Called once when the tween has reached its end.</summary>
    public Action onComplete;

    public LeanTweenType tweenType = LeanTweenType.linear;

    internal readonly Kind kind;
    internal readonly GameObject target;
    internal readonly float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool paused;
    internal int createdFrame;

    internal Vector3 from;
    internal Vector3 to;
    internal bool fromSet;
    internal RectTransform rect;
    internal Vector3[] path;
    internal float angle;
    internal LTSpline spline;
    internal Vector3? point;
    internal bool orientToPath;
    internal Action<float> onUpdateFloat;
    internal Action<Vector3> onUpdateVector3;

    private Vector3 _pivot;
    private Vector3 _axis;
    private float _angleDone;

    internal LTDescr(Kind kind, GameObject target, Vector3 to, float time)
    {
        this.kind = kind;
        this.target = target;
        this.to = to;
        this.time = time;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        tweenType = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Called each frame with the moved object's new position.</summary>
    public LTDescr setOnUpdateVector3(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    /// <summary>Starts from this value instead of the object's value when the tween begins.</summary>
    public LTDescr setFrom(Vector3 from)
    {
        this.from = from;
        fromSet = true;
        return this;
    }

    /// <summary>For the rotations around an axis: the world point to turn around (the object's own position otherwise).</summary>
    public LTDescr setPoint(Vector3 point)
    {
        this.point = point;
        return this;
    }

    /// <summary>For moves along a path: the object turns to face the way it moves.</summary>
    public LTDescr setOrientToPath(bool doesOrient)
    {
        orientToPath = doesOrient;
        return this;
    }

    /// <summary>Takes the start value once the delay has passed.</summary>
    internal void Begin()
    {
        started = true;
        var t = target.transform;
        switch (kind)
        {
            case Kind.Move:
                if (!fromSet) from = t.position;
                break;
            case Kind.MoveLocal:
                if (!fromSet) from = t.localPosition;
                break;
            case Kind.MoveAnchoredX:
            case Kind.MoveAnchoredY:
                if (!fromSet) from = rect.anchoredPosition;
                break;
            case Kind.Scale:
                if (!fromSet) from = t.localScale;
                else t.localScale = from;
                break;
            case Kind.RotateLocal:
                if (!fromSet) from = t.localEulerAngles;
                break;
            case Kind.RotateAround:
                _axis = to;
                _pivot = point.HasValue ? point.Value : t.position;
                break;
            case Kind.RotateAroundLocal:
                _axis = t.rotation * to;
                _pivot = point.HasValue ? point.Value : t.position;
                break;
        }
    }

    /// <summary>Puts the value at the eased share of the way.</summary>
    internal void Apply(float ratio)
    {
        var t = target.transform;
        switch (kind)
        {
            case Kind.Value:
                if (onUpdateFloat != null) onUpdateFloat(from.x + (to.x - from.x) * ratio);
                return;
            case Kind.Move:
                MoveTo(t, Between(from, to, ratio));
                break;
            case Kind.MoveLocal:
                t.localPosition = Between(from, to, ratio);
                break;
            case Kind.MoveAnchoredX:
            {
                var p = rect.anchoredPosition;
                rect.anchoredPosition = new Vector2(from.x + (to.x - from.x) * ratio, p.y);
                break;
            }
            case Kind.MoveAnchoredY:
            {
                var p = rect.anchoredPosition;
                rect.anchoredPosition = new Vector2(p.x, from.y + (to.y - from.y) * ratio);
                break;
            }
            case Kind.Scale:
                t.localScale = Between(from, to, ratio);
                break;
            case Kind.RotateLocal:
                t.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), ratio);
                break;
            case Kind.RotateAround:
            case Kind.RotateAroundLocal:
            {
                float angle = this.angle * ratio;
                var turn = Quaternion.AngleAxis(angle - _angleDone, _axis);
                _angleDone = angle;
                t.position = _pivot + turn * (t.position - _pivot);
                t.rotation = turn * t.rotation;
                break;
            }
            case Kind.MoveBezier:
                MoveTo(t, BezierPoint(ratio));
                break;
            case Kind.MoveSpline:
                MoveTo(t, spline.Point(ratio));
                break;
        }
        if (onUpdateVector3 != null)
        {
            onUpdateVector3(t.position);
        }
    }

    private void MoveTo(Transform t, Vector3 position)
    {
        if (orientToPath && position != t.position)
        {
            t.LookAt(position);
        }
        t.position = position;
    }

    private static Vector3 Between(Vector3 a, Vector3 b, float ratio)
    {
        return a + (b - a) * ratio;
    }

    /// <summary>The path is cubic curves of four points each (start, two handles, end), each taking an equal share.</summary>
    private Vector3 BezierPoint(float ratio)
    {
        int curves = path.Length / 4;
        float u = Mathf.Clamp01(ratio) * curves;
        int i = Math.Min((int)u, curves - 1);
        float s = u - i, r = 1f - s;
        Vector3 p0 = path[4 * i], p1 = path[4 * i + 1], p2 = path[4 * i + 2], p3 = path[4 * i + 3];
        return r * r * r * p0 + 3f * r * r * s * p1 + 3f * r * s * s * p2 + s * s * s * p3;
    }
}
