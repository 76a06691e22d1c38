using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Tests.Game.World
{
    /// <summary>
    /// The player's tap on the park's ground where the screen shows the point once the camera has
    /// come to rest: the pointer's down and up, as the EventSystem hands them to the scene's DPad.
    /// </summary>
    public static class Ground
    {
        public static void Tap(Vector3 point)
        {
            Vector3 seen;
            int frames = 0;
            do
            {
                seen = Camera.main.transform.position;
                UnityHost.Step(0.05f);
            }
            while (Camera.main.transform.position != seen && ++frames < 200);
            var tap = new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(point) };
            Object.FindObjectOfType<DPad>().OnPointerDown(tap);
            Object.FindObjectOfType<DPad>().OnPointerUp(tap);
        }
    }
}
