// Stand-in for TextMesh Pro's TMPro.TMP_FontAsset (package not available here): a font asset reference; no glyphs.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
