// Stands in for the Unity engine: ParticleSystem, which keeps its settings, modules and particles and emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            /// <summary>
            /// The constant is dropped here, unlike Unity, where the curve keeps it as its value.
            /// So a limitX or limitY that is set and read back gives the default curve.
            /// </summary>
            public MinMaxCurve(float constant) : this() { }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float lifetime { get; set; }
            public Color32 startColor { get; set; }
        }

        [System.Serializable]
        internal sealed class ModuleState
        {
            public bool Enabled;
            public MinMaxCurve X, Y;
        }

        /// <summary>Like the engine's modules, a copy of the struct writes through to its system.</summary>
        public struct LimitVelocityOverLifetimeModule
        {
            private readonly ModuleState _s;
            internal LimitVelocityOverLifetimeModule(ModuleState s) { _s = s; }
            public bool enabled { get { return _s.Enabled; } set { _s.Enabled = value; } }
            public MinMaxCurve limitX { get { return _s.X; } set { _s.X = value; } }
            public MinMaxCurve limitY { get { return _s.Y; } set { _s.Y = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ModuleState _s;
            internal VelocityOverLifetimeModule(ModuleState s) { _s = s; }
            public bool enabled { get { return _s.Enabled; } set { _s.Enabled = value; } }
        }

        private readonly ModuleState _limitVelocity = new ModuleState(), _velocity = new ModuleState();
        private Particle[] _particles = new Particle[0];

        public bool isPlaying { get; private set; }
        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return new LimitVelocityOverLifetimeModule(_limitVelocity); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(_velocity); } }
        public int particleCount { get { return _particles.Length; } }

        /// <summary>
        /// This only sets the flag: unlike Unity, nothing is emitted, so particleCount changes only
        /// through SetParticles.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        /// <summary>Copies the particles last set into the array; returns how many.</summary>
        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, _particles.Length);
            System.Array.Copy(_particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles = new Particle[size];
            System.Array.Copy(particles, _particles, size);
        }
    }
}
