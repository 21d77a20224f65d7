/*
 * Shows or hides an outline depending on whether any black piece still has the clock ability. The
 * check runs 0.2 s after each enable and after each WaitManager OnWait event, but only while
 * BossManager.Instance.Clock tests true.
 */
using Sytavio.Core;
using ChocDino.UIFX;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class WaitFeedbackOnClockPower : MonoBehaviour
    {
        [SerializeField] private OutlineFilter m_Outline;

        void Start()
        {
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += CheckIfShouldStopFeedback;
        }

        private void OnDestroy()
        {
            // The check on the WaitManager instance skips unsubscribing when that instance is
            // already gone.
            if (SingletonMonoBehaviour<WaitManager>.Instance)
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= CheckIfShouldStopFeedback;
        }

        private void CheckIfShouldStopFeedback()
        {
            // Does nothing unless BossManager.Instance.Clock tests true.
            if (!SingletonMonoBehaviour<BossManager>.Instance.Clock)
                return;

            StartCoroutine(CO_RemoveFeedbackEffect());
        }

        /// <summary>
        /// Sets the outline state either way: enabled if any black piece still has IsClock,
        /// disabled otherwise.
        /// </summary>
        private IEnumerator CO_RemoveFeedbackEffect()
        {
            yield return new WaitForSeconds(0.2f);
            var piece = SingletonMonoBehaviour<PieceManager>.Instance;

            foreach (var enemies in piece.GetBlackPieces())
            {
                if (enemies.EnemyAbilityModifier.IsClock)
                {
                    m_Outline.enabled = true;
                    yield break;
                }
            }

            m_Outline.enabled = false;
        }

        private void OnEnable()
        {
            // Runs the same check on every enable, without needing the event or the Clock test.
            StartCoroutine(CO_RemoveFeedbackEffect());
        }
    }
}
