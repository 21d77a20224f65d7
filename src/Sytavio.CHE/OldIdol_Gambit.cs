/*
 * Each time PieceManager reports a threatened piece, the gambit waits slightly past
 * FlowManager.ThreatenDelay. It then rolls an m_Numerator in m_Denumerator chance (1 in 5 by
 * default) and, on success, gives that piece a benediction and plays the effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE{
    public class OldIdol_Gambit : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 5;

        void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnThreaten += Effect;
        }

        void OnDestroy()
        {
            if(SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnThreaten -= Effect;
            }
        }

        void Effect(BasePieceBehaviour piece)
        {
            // The extra 0.01 s places the roll just after the threaten delay has passed.
            StartCoroutine(CO_Effect(SingletonMonoBehaviour<FlowManager>.Instance.ThreatenDelay + .01f, piece));
        }

        IEnumerator CO_Effect(float instanceThreatenDelay, BasePieceBehaviour piece)
        {
            yield return new WaitForSeconds(instanceThreatenDelay);

            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "OLD_IDOL_CHANCE"))
            {
                m_Gambit.Nope();
                yield break;
            }
            // The piece may have been destroyed during the wait, and Unity's null check catches
            // that, but only after the roll and its Nope feedback.
            if(piece==null)
            {
                yield break;
            }

            piece.Modifier.Benediction();
            piece.VisualEffect.OldIdolEffect();
            Trigger();
        }

        public override void Trigger()
        {
           VisualEffect();
        }
    }
}
