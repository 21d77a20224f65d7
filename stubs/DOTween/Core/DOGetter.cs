// Stand-in for DOTween's DG.Tweening.Core.DOGetter / DOSetter (DOTween not available here): how a tween reads and writes its value.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
