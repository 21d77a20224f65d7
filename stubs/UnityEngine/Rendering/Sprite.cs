// Stand-in for Unity's UnityEngine.Sprite (engine not available here): a named image asset; no pixels.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
