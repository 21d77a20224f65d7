// Stand-in for Unity's UnityEngine.SpriteMask (engine not available here): a renderer that can be switched on and off; masks nothing.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
    }
}
