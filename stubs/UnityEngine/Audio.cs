// Stands in for the Unity engine: audio holders; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
    }

    /// <summary>Plays nothing; a clip counts as playing from Play until Stop or, unless looping, until its length has passed.</summary>
    public class AudioSource : Behaviour
    {
        private float _startedAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play() { _startedAt = clip == null ? -1f : Time.time; }
        public void Stop() { _startedAt = -1f; }

        public bool isPlaying
        {
            get { return _startedAt >= 0f && clip != null && (loop || Time.time < _startedAt + clip.length); }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters set on it.</summary>
    public class AudioMixer : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> _values = new System.Collections.Generic.Dictionary<string, float>();

        public bool SetFloat(string name, float value) { _values[name] = value; return true; }

        /// <summary>False for a parameter never set, as there is no mixer asset to read it from.</summary>
        public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
    }
}
