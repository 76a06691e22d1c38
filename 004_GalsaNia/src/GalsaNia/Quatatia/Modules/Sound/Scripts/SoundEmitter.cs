/*
 * Holds settings for emitting sounds at random intervals. Awake gets the sound manager and seeds
 * the timing. The elapsed time starts anywhere from 0 up to IntervalRangeMax, which spreads
 * emitters apart, and the next interval lies between IntervalRangeMin and IntervalRangeMax.
 */
using UnityEngine;
using System;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
    public class SoundEmitter : MonoBehaviour
    {
        public IAudioSource source;
#pragma warning disable 0169
        public String[] Sounds;
        #region Private
        private ISoundManager _soundManager;
        private System.Random _random;
        private float _currentTimePassed;
        private float _nextInverval;

        #endregion

        #region Public
        [Range(0, 100)]
        public float IntervalRangeMin = 100;
        [Range(0, 100)]
        public float IntervalRangeMax = 100;

        [Range(0, 1)]
        public double EmittingProbability = 1;
        #endregion

        void Awake()
        {
            _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
            _random = new System.Random();
            _currentTimePassed = (float)_random.NextDouble() * IntervalRangeMax;
            // With a minimum of 10, a maximum of 30 and a random draw of 0.5, the interval is 10 +
            // 0.5 * 20 = 20.
            _nextInverval = IntervalRangeMin + (((float) _random.NextDouble()) * (IntervalRangeMax - IntervalRangeMin));
        }

        void Update()
        {
            
        }
    }
}
