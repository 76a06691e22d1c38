/*
 * Fades its CanvasGroup from fully visible to transparent after a delay using LeanTween, then
 * destroys its GameObject. Calls made while a fade is running are ignored, and the object is gone
 * once the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Scripts.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FadingText : MonoBehaviour
    {
        public Text Label;

        private bool _tweening;
        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        }

        public void StartTween(float delay, float duration)
        {
            if (_tweening)
                return;

            _tweening = true;

            // Always starts from alpha 1, whatever the group's current alpha is.
            LeanTween.value(gameObject, OnUpdate, 1, 0, duration)
                .setDelay(delay)
                .setOnComplete(OnTweenComplete);
        }

        private void OnUpdate(float value)
        {
            _canvasGroup.alpha = value;
        }

        private void OnTweenComplete()
        {
            Destroy(gameObject);
        }
    }
}
