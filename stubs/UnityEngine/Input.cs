// Stands in for the Unity engine: Input, with no touch, mouse, keyboard or joystick.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended = 3 }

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
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        /// <summary>There are no touches, so every index is out of bounds.</summary>
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
