// Stand-in for DOTween's DG.Tweening.DOTween (DOTween not available here): creating generic tweens and sequences, killing tweens by target or id.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.To(null, getter, setter, endValue, duration, TweenPlugins.Lerp);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return TweenManager.To(null, getter, setter, endValue, duration, TweenPlugins.Lerp);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.Kill(targetOrId, complete);
        }

        /// <summary>
        /// destroy is ignored in this stub. In DOTween, true also destroys DOTween's own
        /// GameObject.
        /// </summary>
        public static void Clear(bool destroy = false)
        {
            TweenManager.Clear();
        }
    }
}
