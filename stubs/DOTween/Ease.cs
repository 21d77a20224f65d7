// Stand-in for DOTween's DG.Tweening.Ease (DOTween not available here): the easing curves a tween can follow.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        InOutQuart,
        InExpo,
        OutExpo,
        OutElastic,
        InBack,
        OutBack,
        InOutBack,
        InFlash,
        OutFlash
    }
}
