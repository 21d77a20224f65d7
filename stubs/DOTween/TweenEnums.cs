// Stand-in for DOTween's DG.Tweening.LoopType, UpdateType and RotateMode (DOTween not available here).
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum UpdateType
    {
        /// <summary>
        /// Only Normal here; DOTween also has Late, Fixed and Manual.
        /// </summary>
        Normal
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
