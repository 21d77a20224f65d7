// Stand-in for Unity's UnityEngine.Texture (engine not available here): a named texture asset; no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
