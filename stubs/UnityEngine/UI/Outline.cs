// Stand-in for Unity's UnityEngine.UI.Outline (engine not available here): a Shadow drawn on every side, here drawn nowhere.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
