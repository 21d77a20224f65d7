/*
 * On each threatened piece reported by PieceManager, the gambit waits just past
 * FlowManager.ThreatenDelay and rolls an m_Numerator in m_Denumerator chance (1 in 7 by default).
 * On success it protects the piece, plays the shield effect and stops the sweat effect on the
 * piece's ThreatEffectBehaviour child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE{
    public class OldShield_Gambit : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 7;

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
            StartCoroutine(CO_Effect(SingletonMonoBehaviour<FlowManager>.Instance.ThreatenDelay + .01f, piece));
        }

        IEnumerator CO_Effect(float instanceThreatenDelay, BasePieceBehaviour piece)
        {
            yield return new WaitForSeconds(instanceThreatenDelay);
            if(!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "OLD_SHIELD_CHANCE"))
            {
                m_Gambit.Nope();
                yield break;
            }

            // Checked after the roll: a failed roll shows Nope even if the piece was destroyed
            // during the wait, while a successful one then does nothing.
            if(piece==null)
            {
                yield break;
            }

            piece.Modifier.Protect();
            piece.VisualEffect.OldShieldEffect();
            piece.GetComponentInChildren<ThreatEffectBehaviour>().StopSweat();
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
