/*
 * Fades an Image between transparent and a chosen colour using coroutines that ease the colour a
 * little each frame. The last fader to awake is exposed through the static Instance. Awake starts
 * a fade to clear, and FadeToColor reactivates the object before fading in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
    public class ScreenFader : MonoBehaviour
    {
        public static ScreenFader Instance;
        public float fadeSpeed = 1.5f;
        public Image FadeImg;

        private void Awake()
        {
            Instance = this;
            FadeToClear();
        }

        public void FadeToClear()
        {
            StartCoroutine(FadeToClearRoutine());
        }

        /// <summary>
        /// Each frame moves the colour fadeSpeed * deltaTime of the remaining way to clear. At 60
        /// fps and a speed of 1.5 that is 0.025 per frame, so alpha 1 falls below 0.05 after about
        /// 118 frames, roughly two seconds. The threshold is needed because this easing never
        /// reaches zero exactly.
        /// </summary>
        public IEnumerator FadeToClearRoutine() {
            FadeImg.enabled = true;            
            while (true) {
                FadeImg.color = Color.Lerp(FadeImg.color, Color.clear, fadeSpeed * Time.deltaTime);
                if (FadeImg.color.a <= 0.05f) {
                    FadeImg.enabled = false;
                    yield break;
                }

                yield return null;
            }
        }

        public void FadeToColor(Color color) {
            gameObject.SetActiveWithCheck(true);
            StartCoroutine(FadeToColorRoutine(color));
        }

        public IEnumerator FadeToColorRoutine(Color color) {
            FadeImg.enabled = true;
            // Starting from clear makes every fade-in run the full curve, and the colour snaps to
            // the exact target once alpha passes 0.95.
            FadeImg.color = Color.clear;
            while (true) {
                FadeImg.color = Color.Lerp(FadeImg.color, color, fadeSpeed *  Time.deltaTime);
                if (FadeImg.color.a >= 0.95f) {
                    FadeImg.color = color;
                    yield break;
                }

                yield return null;
            }
        }
    }
}
