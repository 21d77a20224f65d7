using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitChineseOpening : BaseGambit
    {
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 5;
        BasePieceBehaviour m_Piece;
        bool m_Used;
        [SerializeField] Transform m_UsedTransform;
        void Start()
        {
            PromotionManager.Instance.PromotePlayerPiece += Behave;
            SelectionManager.Instance.OnMove += Behave;
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Behave;
            GameManager.Instance.onStateChanged += Reset;
            SellManager.Instance.OnSellGambit += ResetSave;
            m_Used = ChessDataManager.Instance.ChineseOpening_Used;
            if (ChessDataManager.Instance.ChineseOpening_Used)
            {
                ChessDataManager.Instance.ChineseOpening_Used = true;
                m_Used = true;
                m_UsedTransform.localScale = Vector3.one;
            }
        }
        void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnMove -= Behave;
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Behave;
            }
            if (PromotionManager.Instance)
            {
                PromotionManager.Instance.PromotePlayerPiece -= Behave;
            }
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellGambit -= ResetSave;
            }
        }
        void Reset(State state)
        {
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }
            if (state == State.SHOP || state == State.BOARD_PLACEMENT)
            {
                m_Used = false;
                ChessDataManager.Instance.ChineseOpening_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }
        void Behave(PieceType a)
        {

        }
        void Behave(BasePieceBehaviour piece)
        {
            if (m_Used)
            {
                return;
            }
            Behave(piece, null);
        }
        void Behave(BasePieceBehaviour piece, TileBehaviour a)
        {
            if (m_Used)
            {
                return;
            }
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "CHINESE_GAMBIT_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            ChessDataManager.Instance.ChineseOpening_Used = true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.3f);
            m_Used = true;
            m_Piece = piece;
            if (piece.GetPieceType() == PieceType.PAWN)
            {
                StartCoroutine(CO_Effect(0.2f));
            }
            else if (piece.GetPieceType(true) == PieceType.PAWN && GambitManager.Instance.MinirookActivated)
            {
                GambitManager.Instance.OnMiniRookDeny?.Invoke();
            }
        }
        void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                ChessDataManager.Instance.ChineseOpening_Used = false;
            }
        }
        IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (GambitManager.Instance.IsFull())
            {
                yield break;
            }
            VisualEffect();
            GambitPlaceBehaviour place = GambitManager.Instance.GetGambitPlace();
            SO_Gambit gambitData = GambitLibrary.Instance.GetRandomUnpossessedGambit("CHINESE_OPENING");
            GambitBehaviour gambit = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(gambitData)], transform.position, Quaternion.identity, place.GambitParent);
            place.CurrentGambit = gambit;
            gambit.transform.localScale = Vector3.zero;
            gambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            gambit.transform.DOFollow(place.GambitParent, 0.2f).SetDelay(0.3f);
            if (m_Piece != null)
            {
                m_Piece.GetComponent<PieceVisualEffect>().ChineseOpeningEffect();
            }
            StartCoroutine(CO_Trigger(0.2f));
        }
        public override void Trigger()
        {

        }
    }
}
