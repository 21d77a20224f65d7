/*
 * On each wait, rolls a chance, 1 in 3 by default, and on success puts a random unowned gambit,
 * drawn under the INVENTOR_GAMBIT key, into a free slot with a pop-in animation. The roll comes
 * before the slot check, so with all slots full a success is spent with no gambit and no Nope.
 */
using UnityEngine;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Gambit_Inventor : BaseGambit
    {

        [SerializeField] private float m_Numerator = 1;
        [SerializeField] private float m_Denumerator = 3;

        void Start()
        {
            WaitManager.Instance.OnWait += Behave;
        }

        void OnDestroy()
        {
            if (WaitManager.Instance != null)
            {
                WaitManager.Instance.OnWait -= Behave;
            }
        }

        void Behave()
        {
            if (! ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "INVENTOR_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            if (GambitManager.Instance.IsFull())
            {
                return;
            }

            Trigger();



            GambitPlaceBehaviour behaviour = GambitManager.Instance.GetGambitPlace();
            SO_Gambit info = GambitLibrary.Instance.GetRandomUnpossessedGambit("INVENTOR_GAMBIT");

            // Requires Gambits and GambitsInfo to share indexes, since the prefab is found by the
            // position of info.
            GambitBehaviour gambit = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(info)], transform.position, Quaternion.identity, behaviour.GambitParent);


            behaviour.CurrentGambit = gambit;

            gambit.transform.localScale = Vector3.zero;

            gambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            gambit.transform.DOFollow(behaviour.GambitParent, 0.2f).SetDelay(0.3f);


        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
