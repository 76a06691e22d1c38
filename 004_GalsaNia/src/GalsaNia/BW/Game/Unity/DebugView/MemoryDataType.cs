/*
 * Enumerates the kinds of memory data for a debug view; by declaration order the values run from
 * Mesh = 0 to Other = 13.
 */
namespace GalsaNia.BW.Game.Unity.DebugView
{
    public enum MemoryDataType
    {
        Mesh,
        RenderTexture,
        Audio,
        AudioManager,
        Animation,
        Texture,
        Materials,
        Shader,
        AssetBundle,
        Script,
        GameObject,
        Components,
        ScriptableObject,
        Other
    }
}
