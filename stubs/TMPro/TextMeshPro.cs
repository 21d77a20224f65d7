// Stand-in for TextMesh Pro's TMPro.TextMeshPro (package not available here): the world-space text component.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
