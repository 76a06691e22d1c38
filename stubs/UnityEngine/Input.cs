// Stands in for the Unity engine: Input, answering the keys, touches and mouse that the host feeds (UnityHost.PressKey, TouchScreen, Mouse) frame by frame, as Unity's would arrive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Queues fed keys, fingers and mouse state and publishes them only at NextFrame, so a tapped
    /// key reads down one frame and up the next, and a lifted finger reports Ended for one frame.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27, C = 99, UpArrow = 273, DownArrow = 274, F11 = 292,
        JoystickButton0 = 330, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton9 = 339
    }

    public static class Input
    {
        private static List<KeyCode> _pressed = new List<KeyCode>();
        private static List<KeyCode> _down = new List<KeyCode>();
        private static List<KeyCode> _up = new List<KeyCode>();
        private static Vector2[] _fingers = new Vector2[0];
        private static Touch[] _touches = new Touch[0];
        private static Vector3 _mouseFed;
        private static int[] _buttonsFed = new int[0];
        private static int[] _buttons = new int[0];
        private static int[] _buttonsBefore = new int[0];

        /// <summary>
        /// Has no effect in this stub: touches never move mousePosition or the mouse buttons,
        /// whereas Unity mirrors a touch to the mouse while this is true.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static Vector3 mousePosition { get; private set; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Length) throw new ArgumentException("Index out of bounds.");
            return _touches[index];
        }

        public static bool GetMouseButton(int button) { return _buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return _buttons.Contains(button) && !_buttonsBefore.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !_buttons.Contains(button) && _buttonsBefore.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        /// <summary>
        /// Always 0 in this stub, whatever is fed; Unity returns the named axis's current value.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        /// <summary>A key tapped: down the next frame, up the frame after.</summary>
        internal static void Press(KeyCode key) { _pressed.Add(key); }

        /// <summary>The fingers held from the next frame on, fingerId by place in the list.</summary>
        internal static void Hold(Vector2[] fingers) { _fingers = fingers ?? new Vector2[0]; }

        internal static void MoveMouse(Vector3 position, int[] heldButtons)
        {
            _mouseFed = position;
            _buttonsFed = heldButtons ?? new int[0];
        }

        /// <summary>
        /// The frame's input from what was fed: keys tapped go down, last frame's go up; a finger new
        /// this frame Began, a held one Moved or is Stationary, a lifted one Ended for one frame.
        /// </summary>
        internal static void NextFrame()
        {
            _up = _down;
            _down = _pressed;
            _pressed = new List<KeyCode>();
            var before = _touches.Where(t => t.phase != TouchPhase.Ended).ToDictionary(t => t.fingerId);
            var now = new List<Touch>();
            for (int id = 0; id < Math.Max(_fingers.Length, before.Keys.DefaultIfEmpty(-1).Max() + 1); id++)
            {
                Touch previous;
                bool held = before.TryGetValue(id, out previous);
                if (id < _fingers.Length)
                {
                    Vector2 delta = held ? _fingers[id] - previous.position : Vector2.zero;
                    TouchPhase phase = !held ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                    now.Add(new Touch { fingerId = id, position = _fingers[id], deltaPosition = delta, phase = phase });
                }
                else if (held)
                {
                    now.Add(new Touch { fingerId = id, position = previous.position, deltaPosition = Vector2.zero, phase = TouchPhase.Ended });
                }
            }
            _touches = now.ToArray();
            mousePosition = _mouseFed;
            _buttonsBefore = _buttons;
            _buttons = _buttonsFed;
        }

        internal static void Reset()
        {
            _pressed = new List<KeyCode>();
            _down = new List<KeyCode>();
            _up = new List<KeyCode>();
            _fingers = new Vector2[0];
            _touches = new Touch[0];
            _mouseFed = Vector3.zero;
            mousePosition = Vector3.zero;
            _buttonsFed = _buttons = _buttonsBefore = new int[0];
            simulateMouseWithTouches = true;
        }
    }
}
