// Stand-in for TextMesh Pro's TMPro.TMP_SpriteAsset (package not available here): a sprite asset reference; no sprites.
using UnityEngine;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject
    {
    }
}
