// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder (engine not available here): nothing is laid out, so an immediate rebuild has nothing to do.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
