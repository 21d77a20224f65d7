using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public static class DOTweenExtensions
    {
        #region Public Methods

        // Like DOMove, but to a target that may itself be moving: each step aims at where the target is now.
        public static Tweener DOFollow(this Transform transform, Transform target, float duration)
        {
            Vector3 start = Vector3.zero;
            bool started = false;

            return DOTween.To(() => 0f, t =>
            {
                if (!started)
                {
                    start = transform.position;
                    started = true;
                }
                if (target != null)
                {
                    transform.position = start + (target.position - start) * t;
                }
            }, 1f, duration).SetTarget(transform);
        }

        #endregion
    }
}
