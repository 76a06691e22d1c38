// Stands in for the Unity engine: ScriptableObject, a data asset not attached to a GameObject.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject() { UnityHost.Assets.Add(this); }
    }
}
