// Stands in for TextMesh Pro: TMP_FontAsset, a font asset held by reference; no glyphs are loaded.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
