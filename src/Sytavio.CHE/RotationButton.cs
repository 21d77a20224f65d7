/*
 * Hover effect for its own transform. On enter it plays a randomly pitched sound and grows to 1.1
 * scale over 0.2 s; on exit it shrinks back.
 */
using DG.Tweening;
using UnityEngine;

using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class RotationButton : MonoBehaviour
    {
        public void OnMouseEnter()
        {
            if (SingletonMonoBehaviour<AudioManager>.Instance)
            {
                AudioManager.Play(AudioEvents.UI_MouseOver, pitch: Random.Range(0.9f, 1.1f));
            }
            this.transform.DOKill();
            // The `true` argument makes the tween ignore the time scale, so it still animates
            // while the game is paused.
            this.transform.DOScale(Vector3.one * 1.1f, 0.2f).SetUpdate(UpdateType.Normal, true);
        }

        public void OnMouseExit()
        {
            this.transform.DOKill();
            this.transform.DOScale(Vector3.one, 0.2f).SetUpdate(UpdateType.Normal, true);
        }
    }
}
