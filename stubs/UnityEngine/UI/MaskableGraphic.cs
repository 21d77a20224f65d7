// Stand-in for Unity's UnityEngine.UI.MaskableGraphic (engine not available here): the Graphic base of Image, Text and TMP texts.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
