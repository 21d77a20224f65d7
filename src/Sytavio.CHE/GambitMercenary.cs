/*
 * After each move, protects kings standing next to the moved piece. Behave scans the moved piece's
 * neighbour tiles and starts a 0.3 s CO_Effect for each qualifying tile. If any tile qualified, it
 * passes 0.3 s to CO_Trigger, and Trigger then plays the moved piece's effect and the gambit's own
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitMercenary:BaseGambit
	{
        BasePieceBehaviour m_Piece;
		void Start()
		{
			SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Behave;
		}

		void OnDestroy()
		{
            if(SingletonMonoBehaviour<SelectionManager>.Instance){
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Behave;
            }
		}

        private void Behave(BasePieceBehaviour piece, TileBehaviour tile){
            m_Piece = piece;
            bool triggered = false;
            foreach(TileBehaviour t in piece.GetNeighbourTiles()){
                // && binds tighter than ||. So while GambitManager.AnarchistEnable is set, every
                // neighbour tile qualifies, empty or not; otherwise only a tile holding a king
                // does.
                if(t.Piece!=null && t.Piece.GetPieceType(false)==PieceType.KING || SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable){
                    triggered =true;
                    StartCoroutine(CO_Effect(t));
                }
            }
            if(triggered){
                StartCoroutine(CO_Trigger(0.3f));
            }
        }
        IEnumerator CO_Effect(TileBehaviour tile){
            yield return new WaitForSeconds(0.3f);
            // The tile is checked again after the delay, since it may be empty by then; an empty
            // tile gets nothing.
            if(tile.Piece != null){
                tile.Piece.Modifier.Protect();
            }
        }
		public override void Trigger()
		{
            if(m_Piece!=null){
                m_Piece.VisualEffect.MercenaryEffect();
            }
            VisualEffect();
        }
	}
}
