// Stand-in for DOTween's DG.Tweening.TweenCallback delegates (DOTween not available here).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}
