/*
 * Drives a fade Animator from a CanvasGroup. Init tells the animator whether the group starts
 * fully transparent, and ToggleAlpha fires the toggle trigger. OnFadeInFinished and
 * OnFadeOutFinished raise the matching callbacks with this GameObject; nothing in this class calls
 * them itself.
 */
using UnityEngine;
using System;

namespace GalsaNia.Scripts.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(Animator))]
    public class BasicFadeAnimationComponent : MonoBehaviour
    {
        public Action<GameObject> OnFadedIn;
        public Action<GameObject> OnFadedOut;

        public void Awake()
        {
            Init();
        }

        public void Init()
        {
            // Only an alpha of exactly 0 counts as invisible; 0.01 starts the animator as visible.
            bool _InvisibleAtStart = GetComponent<CanvasGroup>().alpha == 0;

            GetComponent<Animator>().SetBool("InvisibleAtStart", _InvisibleAtStart);
        }

        public void ToggleAlpha()
        {
            GetComponent<Animator>().SetTrigger("ToggleAlpha");
        }

        public void OnFadeInFinished()
        {
            if (OnFadedIn != null)
                OnFadedIn(gameObject);
        }

        public void OnFadeOutFinished()
        {
            if (OnFadedOut != null)
                OnFadedOut(gameObject);
        }
    }
}
