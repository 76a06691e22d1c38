using UnityEngine;

namespace GalsaNia.Quatatia.DPad.Ui
{
    /// <summary>
    /// Wobble when DPad is clicked
    /// </summary>
    public class DPadWobble : MonoBehaviour
    {
        /// <summary>
        /// Animation time
        /// </summary>
        public float AnimationTime = 0.3f;

        /// <summary>
        /// Time
        /// </summary>
        float _time;

        /// <summary>
        /// Amplitude of Wave
        /// </summary>
        public float Amplitude = 0.3f;

        /// <summary>
        /// Determines wheter or not this dpad has been triggered
        /// </summary>
        bool _triggered;

        /// <summary>
        /// Transform
        /// </summary>
        RectTransform _transform;

        /// <summary>
        /// Start this instance.
        /// </summary>
        public void Start()
        {
            _transform = (RectTransform)transform;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update()
        {
            if (_triggered)
            {
                // The first frame starts one step in, so _time is above zero and the wobble counts
                // as active at once.
                _time = Time.deltaTime / AnimationTime;
                _triggered = false;
            }
            // A finished cycle is reset here, and the scale is put back to 1.
            if (_time >= 1)
            {
                _time = 0;
                _transform.localScale = new Vector3(1, 1);
            }
            if (_time > 0)
            {
                _time += Time.deltaTime / AnimationTime;
                // One full sine period over AnimationTime, swinging scale between 1 - Amplitude
                // and 1 + Amplitude; 0.7 to 1.3 with the defaults.
                var scale = 1 + Amplitude * Mathf.Sin(_time * 2.0f * Mathf.PI);
                _transform.localScale = new Vector3(scale, scale);
            }
        }

        /// <summary>
        /// Trigger this instance.
        /// </summary>
        public void Trigger()
        {
            _triggered = true;
        }

        /// <summary>
        /// Cancel this instance.
        /// </summary>
        public void Cancel()
        {
            _triggered = false;
            _time = 0;
            // Cancel puts the scale back to 1 straight away, since Update skips a stopped wobble.
            _transform.localScale = new Vector3(1, 1);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:GalsaNia.Quatatia.DPad.Ui.DPadWobble"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        public bool Active
        {
            // Trigger alone does not make this true; it turns true on the next Update.
            get { return _time > 0 && _time <= 1; }
        }
    }
}
