using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Tests.Game.World
{
    /// <summary>
    /// The player's tap where the screen shows a point of the park (its ground, or what stands
    /// there) once the camera has come to rest: the pointer's down and up, as the EventSystem hands
    /// them to the scene's DPad, and the frame whose update handles them.
    /// </summary>
    public static class Ground
    {
        public static void Tap(Vector3 point)
        {
            Rest();
            var tap = new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(point) };
            Object.FindObjectOfType<DPad>().OnPointerDown(tap);
            Object.FindObjectOfType<DPad>().OnPointerUp(tap);
            UnityHost.Step(0.05f);
        }

        /// <summary>Runs frames until the camera, which follows the player, has come to rest (moves less than a hundredth of a cell in a frame).</summary>
        public static void Rest()
        {
            Vector3 seen;
            int frames = 0;
            do
            {
                seen = Camera.main.transform.position;
                UnityHost.Step(0.05f);
            }
            while ((Camera.main.transform.position - seen).sqrMagnitude > 1e-4f && ++frames < 200);
        }
    }
}
