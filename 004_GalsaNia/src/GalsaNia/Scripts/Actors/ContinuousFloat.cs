/*
 * A float that moves toward a requested target at a limited rate per second and is clamped to
 * optional min and max values. Change never overshoots the target, while Set jumps straight to a
 * value without clamping.
 */
using System;
using UnityEngine;

namespace GalsaNia.Scripts.Actors
{
    public class ContinuousFloat {
        public float _value;
        /// <summary>
        /// Both constructors overwrite this default.
        /// </summary>
        float _changePerSecond = 5f;
        float _minValue = float.MinValue;
        float _maxValue = float.MaxValue;

        public ContinuousFloat(float value, float cps = 1f) {

            _changePerSecond = cps;
            _value = value;
        }
        public ContinuousFloat(float value, float cps, float min, float max) {
            _changePerSecond = cps;
            _value = value;
            _minValue = min;
            _maxValue = max;
        }

        public float MinValue { get {return _minValue;} set {_minValue = value;} }
        public float MaxValue { get {return _maxValue;} set {_maxValue = value;} }

        public float ChangePerSecond { get {return _changePerSecond;} set {_changePerSecond = value;} }

        public void Set(float value) {
            _value = value;
        }

        public void Change(float value, float deltaTime) {
            Change(value, deltaTime, _changePerSecond);
        }

        public void Change(float value, float deltaTime, float changePerSecond) {
            float error = value - _value;
            // The step is the smaller of rate times time and the remaining distance, signed by the
            // error. For example, a value of 2, a target of 10, a rate of 4 and a deltaTime of 0.5
            // give a step of 2, so the value becomes 4.
            this._value += Math.Min(deltaTime*changePerSecond, Math.Abs(error)) * Mathf.Sign(error);
            // The clamp is applied after stepping, so a target outside min and max leaves the
            // value resting at the bound.
            this._value = Mathf.Clamp(this._value, _minValue, _maxValue);
        }

        public float Value { get {return _value;} }
    }
}
