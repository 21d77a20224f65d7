/*
 * On each wait, pays the sell price of every piece an enemy piece threatens. The gambit's effect
 * plays once if anything was paid.
 */
using UnityEngine;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Gambit_ImpossibleChoice : BaseGambit
    {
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
            bool trigger = false;
            foreach (BasePieceBehaviour piece in EnemyManager.Instance.EnemyPieces)
            {
                if (piece.ThreatenBehaviour.TreathenPieces.Count > 0)
                {
                    // A piece threatened by several enemies is paid once per enemy: two enemies on
                    // a piece selling for 3 add 6 coins.
                    foreach (BasePieceBehaviour threatenePiece in piece.ThreatenBehaviour.TreathenPieces)
                    {
                        EarnMoney(threatenePiece, threatenePiece.transform);
                    }
                    trigger = true;
                }
            }
            if (trigger)
            {
                Trigger();
            }
        }

        void EarnMoney(BasePieceBehaviour piece, Transform pieceTransform)
        {
            // The price comes from SellManager, so it is whatever the piece would sell for at this
            // moment.
            int sellPrice = SellManager.Instance.GetSellPrice(piece);
            ChessDataManager.Instance.IncreaseCoin(sellPrice);
            MoneyAnimationManager.Instance.SpawnMoney(pieceTransform, sellPrice);
        }

        public override void Trigger()
        {
            VisualEffect();
        }


    }
}
