// Stands in for iTween: a tween is a component on its object, moved on by the engine's frame loop, reporting by message.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Each tween adds an iTween component to its object: it runs while the object is active, over
/// "time" seconds (1 unless given) of scaled game time, and removes itself at the end. A new shake
/// on an object replaces the one running there; value tweens run side by side.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInOutSine
    }

    private enum Kind
    {
        Value,
        ShakeRotation
    }

    private Kind _kind;
    private float _time = 1f;
    private float _passed;
    private EaseType _easeType = EaseType.linear;
    private bool _stopped;

    private float _from;
    private float _to;
    private string _onUpdate;
    private string _onComplete;

    private Vector3 _amount;
    private Quaternion _startRotation;

    /// <summary>Pairs up the arguments: name, value, name, value, ...</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash takes names and values in pairs.");
        }
        var table = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Counts from "from" to "to", sending each frame's value to the object's "onupdate" method
    /// (as an int when that method takes one) and calling "oncomplete" at the end.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = Launch(target, Kind.Value, args);
        tween._from = Convert.ToSingle(args["from"]);
        tween._to = Convert.ToSingle(args["to"]);
        tween._onUpdate = args["onupdate"] as string;
        tween._onComplete = args["oncomplete"] as string;
    }

    /// <summary>Jolts the local rotation by up to amount degrees each frame, fading out, then puts it back.</summary>
    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        var running = Running(target).FirstOrDefault(t => t._kind == Kind.ShakeRotation);
        var start = running != null ? running._startRotation : target.transform.localRotation;
        var tween = Launch(target, Kind.ShakeRotation, Hash("time", time));
        tween._amount = amount;
        tween._startRotation = start;
    }

    /// <summary>Stops every tween of the object where it is.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var tween in Running(target))
        {
            tween.Finish();
        }
    }

    private static iTween[] Running(GameObject target)
    {
        return target.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == target && !t._stopped).ToArray();
    }

    private static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (var old in Running(target).Where(t => t._kind == kind && kind != Kind.Value))
        {
            old.Finish();
        }
        var tween = target.AddComponent<iTween>();
        tween._kind = kind;
        if (args.ContainsKey("time"))
        {
            tween._time = Convert.ToSingle(args["time"]);
        }
        if (args.ContainsKey("easetype"))
        {
            var ease = args["easetype"];
            tween._easeType = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : (EaseType)ease;
        }
        return tween;
    }

    private void Update()
    {
        if (_stopped)
        {
            return;
        }
        _passed += Time.deltaTime;
        float share = _time > 0f ? Mathf.Clamp01(_passed / _time) : 1f;
        float eased = share >= 1f ? 1f : Ease(share);
        switch (_kind)
        {
            case Kind.Value:
                Send(_onUpdate, _from + (_to - _from) * eased);
                break;
            case Kind.ShakeRotation:
                float left = 1f - share;
                transform.localRotation = _startRotation * Quaternion.Euler(
                    _amount.x * Random.Range(-1f, 1f) * left,
                    _amount.y * Random.Range(-1f, 1f) * left,
                    _amount.z * Random.Range(-1f, 1f) * left);
                break;
        }
        if (share >= 1f)
        {
            if (_kind == Kind.ShakeRotation)
            {
                transform.localRotation = _startRotation;
            }
            Finish();
            Send(_onComplete, null);
        }
    }

    private float Ease(float t)
    {
        switch (_easeType)
        {
            case EaseType.easeInOutSine:
                return (float)(0.5 - 0.5 * Math.Cos(t * Math.PI));
            default:
                return t;
        }
    }

    private void Finish()
    {
        _stopped = true;
        Destroy(this);
    }

    /// <summary>Calls the named method, private ones included, on each of the object's behaviours that has it.</summary>
    private void Send(string method, float? value)
    {
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject == gameObject))
        {
            for (var type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                if (m == null)
                {
                    continue;
                }
                var parameters = m.GetParameters();
                object[] arguments = null;
                if (parameters.Length == 1)
                {
                    var type1 = parameters[0].ParameterType;
                    float v = value ?? 0f;
                    arguments = new object[] { type1 == typeof(int) ? (object)Mathf.RoundToInt(v) : type1 == typeof(double) ? (object)(double)v : v };
                }
                m.Invoke(behaviour, arguments);
                break;
            }
        }
    }
}
