// Stands in for the Unity engine: animation holders; the Animator keeps its parameters and state times and plays the placeholder clips its prefab describes.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }

        /// <summary>Poses nothing: there is no skeleton to move.</summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimationClipPair
    {
        public AnimationClip originalClip;
        public AnimationClip overrideClip;
    }

    /// <summary>Keeps clips overriding the base controller's, by the name of the clip they replace.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get { AnimationClip c; return _overrides.TryGetValue(name, out c) ? c : null; }
            set { _overrides[name] = value; }
        }

        public AnimationClipPair[] clips
        {
            get
            {
                return _overrides.Select(p => new AnimationClipPair { originalClip = new AnimationClip { name = p.Key }, overrideClip = p.Value }).ToArray();
            }
            set
            {
                _overrides.Clear();
                foreach (var pair in value ?? new AnimationClipPair[0])
                    if (pair.originalClip != null) _overrides[pair.originalClip.name] = pair.overrideClip;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal int _fullPathHash, _shortNameHash;
        internal float _normalizedTime, _length;

        public int fullPathHash { get { return _fullPathHash; } }
        public int nameHash { get { return _fullPathHash; } }
        public int shortNameHash { get { return _shortNameHash; } }
        public float normalizedTime { get { return _normalizedTime; } }
        public float length { get { return _length; } }

        /// <summary>True for the state's name, or its name with the layer's in front.</summary>
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == _fullPathHash || h == _shortNameHash;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; internal set; }
        public AnimatorControllerParameterType type { get; internal set; }
    }

    /// <summary>
    /// A placeholder clip as a prefab's Animator describes it, by the name of its state or of the
    /// clip an override controller plays there: its length in seconds, its root motion (metres a
    /// second forward, times the float parameter RootMotionParameter where it names one) and the
    /// events it sends to the object's behaviours at their times; a controller's state may name
    /// Next, the state its exit transition leads to when it has played to its end.
    /// </summary>
    [System.Serializable]
    public class AnimatorStateDescription
    {
        public string Name;
        public string Next;
        public float Length = 1f;
        public float RootMotion;
        public string RootMotionParameter;
        public List<AnimatorEventDescription> Events = new List<AnimatorEventDescription>();
        /// <summary>Whether the clip starts over at its end (its time loops) rather than holding its last frame.</summary>
        public bool Loop;
        public List<AnimatorCurveDescription> Curves = new List<AnimatorCurveDescription>();
    }

    /// <summary>
    /// A property the clip animates: on the object at Path below the animator's (its own where
    /// empty), the component of type Type, its Property ("anchoredPosition.x": a member of a value
    /// property), linear between the Keys (x: seconds into the clip, y: the value), held before the
    /// first key and after the last.
    /// </summary>
    [System.Serializable]
    public class AnimatorCurveDescription
    {
        public string Path;
        public string Type;
        public string Property;
        public List<Vector2> Keys = new List<Vector2>();

        internal void Sample(Transform root, float time)
        {
            if (Keys.Count == 0) return;
            int next = Keys.FindIndex(k => k.x > time);
            float value = next < 0 ? Keys[Keys.Count - 1].y : next == 0 ? Keys[0].y
                : Keys[next - 1].y + (Keys[next].y - Keys[next - 1].y) / (Keys[next].x - Keys[next - 1].x) * (time - Keys[next - 1].x);
            var target = string.IsNullOrEmpty(Path) ? root : root.Find(Path);
            var component = target == null ? null : target.GetComponent(Type);
            if (component == null) return;
            string[] names = Property.Split('.');
            var property = component.GetType().GetProperty(names[0]);
            if (names.Length == 1)
            {
                property.SetValue(component, value);
                return;
            }
            object holder = property.GetValue(component);
            holder.GetType().GetField(names[1]).SetValue(holder, value);
            property.SetValue(component, holder);
        }
    }

    /// <summary>An animation event: the method called, with its string argument, at Time seconds into the clip.</summary>
    [System.Serializable]
    public class AnimatorEventDescription
    {
        public float Time;
        public string Function;
        public string Argument;
    }

    /// <summary>
    /// Keeps its parameters (a trigger stays set until reset) and, per layer, the state last played
    /// and its normalized time, which runs on with each frame and Update. A state lasts as long as
    /// the clip an override controller gives it, else as its description in States says, else one
    /// second. Layer 0 is "Base Layer", layer i "Layer i"; layers come into being when played.
    /// Layer 0's described state (the first description where it plays none described) moves the
    /// object by its root motion, and each layer's described state sends its events as its time
    /// passes them and sets the properties its curves animate.
    /// </summary>
    public class Animator : Behaviour
    {
        public List<AnimatorStateDescription> States = new List<AnimatorStateDescription>();

        [System.Serializable]
        private sealed class Layer
        {
            public string Name, State;
            public int ShortHash;
            public float Time;
        }

        [System.Serializable]
        private sealed class Parameter
        {
            public string Name;
            public AnimatorControllerParameterType Type;
            public object Value;
        }

        /// <summary>
        /// A state of the controller that a bool parameter leads to, as a prefab describes it: setting
        /// Parameter to Value plays State, which lasts Length seconds and at its end sends its clip's
        /// animation event, Event, to the object's scripts.
        /// </summary>
        [System.Serializable]
        public sealed class BoolState
        {
            public string Parameter, State, Event;
            public bool Value;
            public float Length = 1f;
        }

        public List<BoolState> BoolStates = new List<BoolState>();

        private static readonly List<Animator> _live = new List<Animator>();
        private readonly List<Parameter> _parameters = new List<Parameter>();
        private readonly List<Layer> _layers = new List<Layer> { new Layer { Name = "Base Layer" } };

        public Animator() { _live.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public int layerCount { get { return _layers.Count; } }
        public int parameterCount { get { return _parameters.Count; } }

        public AnimatorControllerParameter[] parameters
        {
            get { return _parameters.Select(p => new AnimatorControllerParameter { name = p.Name, type = p.Type }).ToArray(); }
        }

        private T Get<T>(string name)
        {
            var p = _parameters.FirstOrDefault(x => x.Name == name);
            return p != null && p.Value is T ? (T)p.Value : default(T);
        }

        private void Set(string name, AnimatorControllerParameterType type, object value)
        {
            var p = _parameters.FirstOrDefault(x => x.Name == name);
            if (p == null) _parameters.Add(p = new Parameter { Name = name, Type = type });
            p.Value = value;
        }

        public void SetBool(string name, bool value)
        {
            Set(name, AnimatorControllerParameterType.Bool, value);
            var state = BoolStates.FirstOrDefault(b => b.Parameter == name && b.Value == value);
            if (state != null && _layers[0].State != state.State) Play(state.State, 0, 0f);
        }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { Set(name, AnimatorControllerParameterType.Float, value); }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, true); }
        public void ResetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, false); }

        /// <summary>The CRC-32 of the name, as the engine hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            return (int)Crc32.Of(Encoding.UTF8.GetBytes(name));
        }

        private Layer LayerAt(int index)
        {
            if (index < 0) index = 0;
            while (_layers.Count <= index) _layers.Add(new Layer { Name = "Layer " + _layers.Count });
            return _layers[index];
        }

        private AnimationClip ClipOf(Layer layer)
        {
            var overrides = runtimeAnimatorController as AnimatorOverrideController;
            return overrides == null || layer.State == null ? null : overrides[layer.State];
        }

        private AnimatorStateDescription Describe(Layer layer)
        {
            var clip = ClipOf(layer);
            return States.FirstOrDefault(s => clip != null && s.Name == clip.name) ?? States.FirstOrDefault(s => s.Name == layer.State);
        }

        private float LengthOf(Layer layer)
        {
            var clip = ClipOf(layer);
            var described = Describe(layer);
            var state = BoolStates.FirstOrDefault(b => b.State == layer.State);
            return clip != null && clip.length > 0f ? clip.length : described != null && described.Length > 0f ? described.Length
                : state != null ? state.Length : 1f;
        }

        /// <summary>A state name may carry its layer's name in front ("Base Layer.Idle").</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var l = LayerAt(layer);
            string prefix = l.Name + ".";
            l.State = stateName.StartsWith(prefix) ? stateName.Substring(prefix.Length) : stateName;
            l.ShortHash = StringToHash(l.State);
            l.Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>Plays the state whose short or full name has this hash, if the layer has played it; else a state known by its hash only.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var l = LayerAt(layer);
            if (l.State == null || (StringToHash(l.State) != stateNameHash && StringToHash(l.Name + "." + l.State) != stateNameHash))
            {
                l.State = null;
                l.ShortHash = stateNameHash;
            }
            l.Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>There is nothing to blend, so the new state is taken at once.</summary>
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateNameHash, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = LayerAt(layerIndex);
            return new AnimatorStateInfo
            {
                _shortNameHash = l.ShortHash,
                _fullPathHash = l.State == null ? l.ShortHash : StringToHash(l.Name + "." + l.State),
                _normalizedTime = l.Time,
                _length = LengthOf(l)
            };
        }

        /// <summary>There are no transitions, so there is no next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = ClipOf(LayerAt(layerIndex));
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }

        /// <summary>Moves every layer's state on by deltaTime seconds (times speed).</summary>
        public void Update(float deltaTime)
        {
            foreach (var l in _layers.ToList())
            {
                float before = l.Time;
                l.Time += deltaTime * speed / LengthOf(l);
                var state = BoolStates.FirstOrDefault(b => b.State == l.State && b.Event != null);
                if (state != null && before < 1f && l.Time >= 1f) Messages.Send(gameObject, state.Event, null);
                var described = Describe(l);
                if (described != null)
                    foreach (var curve in described.Curves)
                        curve.Sample(transform, (described.Loop ? l.Time - Mathf.Floor(l.Time) : Mathf.Min(l.Time, 1f)) * LengthOf(l));
                if (described != null && deltaTime > 0f)
                    foreach (var e in described.Events)
                        if (e.Time / LengthOf(l) >= before && e.Time / LengthOf(l) < l.Time) Messages.Send(gameObject, e.Function, e.Argument);
                var exit = States.FirstOrDefault(s => s.Name == l.State && s.Next != null);
                if (exit != null && l.Time >= 1f) Play(exit.Next, _layers.IndexOf(l), 0f);
            }
            var motion = Describe(_layers[0]) ?? States.FirstOrDefault();
            if (motion != null && motion.RootMotion != 0f)
            {
                float rate = string.IsNullOrEmpty(motion.RootMotionParameter) ? 1f : GetFloat(motion.RootMotionParameter);
                transform.position += transform.forward * (motion.RootMotion * rate * deltaTime * speed);
            }
        }

        public void ForceStateNormalizedTime(float normalizedTime) { _layers[0].Time = normalizedTime; }

        /// <summary>Puts every layer at the given time, in seconds, of its state.</summary>
        public void SetTime(double time)
        {
            foreach (var l in _layers) l.Time = (float)time / LengthOf(l);
        }

        /// <summary>Back to the states' start; parameters stay.</summary>
        public void Rebind()
        {
            _layers.RemoveRange(1, _layers.Count - 1);
            _layers[0].State = null;
            _layers[0].ShortHash = 0;
            _layers[0].Time = 0f;
        }

        /// <summary>Runs each frame after Update for the active, enabled animators.</summary>
        internal static void StepAll(float deltaTime)
        {
            _live.RemoveAll(a => a._destroyed);
            foreach (var a in _live.ToList())
                if (!ReferenceEquals(a.gameObject, null) && a.isActiveAndEnabled) a.Update(deltaTime);
        }

        internal static void Reset() { _live.Clear(); }
    }

    /// <summary>A legacy animation; playing takes the clip's length and moves nothing.</summary>
    public class Animation : Behaviour
    {
        private float _endsAt = -1f;
        private AnimationClip _playing;

        public AnimationClip clip { get; set; }

        public bool Play()
        {
            if (clip == null) return false;
            _playing = clip;
            _endsAt = Time.time + clip.length;
            return true;
        }

        /// <summary>Only the default clip is known, so that is the one name that plays.</summary>
        public bool Play(string animation) { return clip != null && clip.name == animation && Play(); }

        /// <summary>Plays the clip after the one playing ends (a looping one never ends).</summary>
        public void PlayQueued(string animation)
        {
            if (clip == null || clip.name != animation || (isPlaying && _playing.wrapMode == WrapMode.Loop)) return;
            float start = isPlaying ? _endsAt : Time.time;
            _playing = clip;
            _endsAt = start + clip.length;
        }

        public void Stop() { _playing = null; }

        public bool isPlaying
        {
            get { return _playing != null && (_playing.wrapMode == WrapMode.Loop || Time.time < _endsAt); }
        }
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    /// <summary>A curve through its keys, Hermite between them and flat beyond the ends.</summary>
    [System.Serializable]
    public class AnimationCurve
    {
        private Keyframe[] _keys;

        public float Evaluate(float time)
        {
            if (_keys.Length == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            var last = _keys[_keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (_keys[i].time < time) i++;
            Keyframe a = _keys[i - 1], b = _keys[i];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
