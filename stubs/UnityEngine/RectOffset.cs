// Stands in for the Unity engine: RectOffset, padding on the four sides of a rectangle.
namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
    }
}
