// Stands in for the Unity engine: Assert, whose namespace the game imports; no assertion of it is called.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
