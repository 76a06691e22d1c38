/*
 * Hosts the in-game validation panel: Awake prepares a warning label style and registers four
 * validations, Validate restarts all of them as coroutines on this MonoBehaviour, and OnGUI draws
 * each validation's current status on every GUI pass. Each validation keeps its own progress and
 * results. DrawStatus reads them while the coroutine may still be running, so the panel shows live
 * progress.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Validation.Validators;
using GalsaNia.Quatatia.Modules.Validation.Validators.Loca;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Validation.Scripts
{
    public class Validator : MonoBehaviour
    {
        EnsuredService<IMessageBus> _bus = new EnsuredService<IMessageBus>();
        List<IValidation> _validations = new List<IValidation>();
        Vector2 scrollPosition;
        GUIStyle _messageStyle;

        void Awake()
        {
            //Initialize gui style for message
            _messageStyle = new GUIStyle();
            // A 1x1 texture of 50% opaque black becomes the background behind the warning text;
            // Apply sends the pixel change to the GPU, and without it the texture would not show
            // the colour.
            Texture2D tex = new Texture2D(1, 1);
            Color col = new Color(0, 0, 0, 0.5f);
            tex.SetPixel(0, 0, col);
            tex.Apply();
            _messageStyle.alignment = TextAnchor.MiddleCenter;
            // Font size follows screen height with integer division, e.g. 1080 / 50 = 21.
            _messageStyle.fontSize = Screen.height / 50;
            _messageStyle.normal.background = tex;
            _messageStyle.normal.textColor = new Color(1, 1, 1, 1);

            _validations.Add(new IconValidator());
            _validations.Add(new TaskValidator());
            _validations.Add(new Galsania.Quatatia.Modules.Validation.Validators.InteractionValidator());
            _validations.Add(new LocalizationValidator());
            _bus.Service.Subscribe<Core.Application.AllInitializedMessage>(OnAllInitialized);
        }

        private void OnAllInitialized(Core.Application.AllInitializedMessage obj)
        {
        }

        public void Validate()
        {
            // Stopping first means a repeated call cancels unfinished runs before restarting them.
            // The validations then run side by side rather than one after another.
            StopAllCoroutines();
            foreach (IValidation validator in _validations)
            {
                StartCoroutine(validator.StartValidation());
            }
        }

        void OnGUI()
        {
            // The banner appears only outside debug builds. Its band starts at height / 3.5 and is
            // height / 10 tall, e.g. about 308.6 and 108 pixels on a 1080-pixel screen.
            if (!Debug.isDebugBuild)
            {
                GUILayout.BeginArea(new Rect(0, Screen.height / 3.5f, Screen.width, Screen.height/10));
                GUILayout.Label("Validator active! Do not ship with it!", _messageStyle);
                GUILayout.EndArea();
            }

            // A full-screen area with a scroll view lets the combined status lists grow past the
            // screen height.
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            foreach (IValidation validator in _validations)
            {
                validator.DrawStatus();
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }
}
