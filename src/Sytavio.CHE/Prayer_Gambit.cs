/*
 * The gambit keeps an icon of the piece type that StockManager reports as most possessed. On each
 * WaitManager.OnWait, if the stock has room and a type is shown, it rolls an m_Numerator in
 * m_Denumerator chance (1 in 3 by default) to add one piece of that type to the stock. Many stock,
 * board, sell and phantom events feed the UpdateUI overloads, which differ only to match each
 * event's signature and all start CO_UpdateUI. m_Type is shared by the display and Behave; it
 * changes only in the parameterless UpdateUI, so Behave uses the type from the latest refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sytavio.Core;
namespace Sytavio.CHE{
    public class Prayer_Gambit : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 3;

        /// <summary>
        /// Hidden when there is no type to earn.
        /// </summary>
        [SerializeField] private Image m_PieceToEarn;

        /// <summary>
        /// NONE stands for no piece to earn and makes Behave stop.
        /// </summary>
        private PieceType m_Type = PieceType.NONE;
        private PieceType m_PreviousType = PieceType.NONE;
        
        void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnFishEatPiece += UpdateDelayed;
            SingletonMonoBehaviour<PieceManager>.Instance.OnSellCopycat += UpdateDelayed;
            SingletonMonoBehaviour<PieceManager>.Instance.OnSellGreatEvolution += UpdateDelayed;

            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += Behave;
            
            SingletonMonoBehaviour<StockManager>.Instance.OnEarnPiece += UpdateUI;
            SingletonMonoBehaviour<StockManager>.Instance.OnUpdateStock += UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceOnBoard += UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceInStock += UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMovePieceFromStockToStock += UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPiecesInStock += UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPieceInStockNotInStock += UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnReleaseStockPiece += UpdateUI;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece += UpdateUI;
            SingletonMonoBehaviour<PhantomPieceManager>.Instance.OnAllPhantomPieceVanished += UpdateUI;

            // Sets the icon once at start without waiting for an event.
            StartCoroutine(CO_UpdateUI());
        }

        void OnDestroy()
        {
            if(SingletonMonoBehaviour<PieceManager>.Instance)
            {
            SingletonMonoBehaviour<PieceManager>.Instance.OnFishEatPiece -= UpdateDelayed;
            SingletonMonoBehaviour<PieceManager>.Instance.OnSellCopycat -= UpdateDelayed;
            SingletonMonoBehaviour<PieceManager>.Instance.OnSellGreatEvolution -= UpdateDelayed;
            }

            if(SingletonMonoBehaviour<WaitManager>.Instance)
            { 
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= Behave;
            }
            
            if(SingletonMonoBehaviour<StockManager>.Instance)
            {
                SingletonMonoBehaviour<StockManager>.Instance.OnEarnPiece -= UpdateUI;
                SingletonMonoBehaviour<StockManager>.Instance.OnUpdateStock -= UpdateUI;
            }

            if(SingletonMonoBehaviour<SelectionManager>.Instance)
            {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceOnBoard -= UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceInStock -= UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMovePieceFromStockToStock -= UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPiecesInStock -= UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPieceInStockNotInStock -= UpdateUI;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnReleaseStockPiece -= UpdateUI;
            }

            if(SingletonMonoBehaviour<SellManager>.Instance)
            {
                SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece -= UpdateUI;
            }

            if(SingletonMonoBehaviour<PhantomPieceManager>.Instance)
            {
                SingletonMonoBehaviour<PhantomPieceManager>.Instance.OnAllPhantomPieceVanished -= UpdateUI;
            }
        }

        /// <summary>
        /// Used by events that pass their own delay; the refresh lands after that delay plus the
        /// 0.2 s of CO_UpdateUI, so a 0.5 s delay gives 0.7 s.
        /// </summary>
        void UpdateDelayed(float delay)
        {
            StartCoroutine(CO_UpdateUIDelayed(delay));
        }

        IEnumerator CO_UpdateUIDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);

            // A null argument binds to the BasePieceBehaviour overload, since null cannot convert
            // to PieceType.
            UpdateUI(null);
        }

        void UpdateUI(BasePieceBehaviour _)
        {
            StartCoroutine(CO_UpdateUI());
        }

        void UpdateUI(BasePieceBehaviour _,BasePieceBehaviour __)
        {
            StartCoroutine(CO_UpdateUI());
        }

        void UpdateUI(BasePieceBehaviour _,TileBehaviour __)
        {
            StartCoroutine(CO_UpdateUI());
        }

        void UpdateUI(PieceType _)
        {
            StartCoroutine(CO_UpdateUI());
        }

        IEnumerator CO_UpdateUI()
        {
            // Reads the stock 0.2 s after the event rather than during it, and several events in
            // that window each start their own refresh.
            yield return new WaitForSeconds(.2f);
            UpdateUI();
        }
        void UpdateUI()
        {
            // The old value is kept only to detect a change for the punch animation.
            m_PreviousType = m_Type;
            m_Type = SingletonMonoBehaviour<StockManager>.Instance.GetMostPossessedPiece();
            if (m_Type == PieceType.NONE)
            {
                m_PieceToEarn.enabled = false;
            }
            else
            {
                m_PieceToEarn.sprite = SingletonMonoBehaviour<Library>.Instance.GetSprite(m_Type);
                m_PieceToEarn.enabled = true;
            }

            // Punches only when the shown type changes, such as KNIGHT to ROOK or NONE to PAWN; an
            // unchanged refresh stays still.
            if (m_PreviousType != m_Type)
            {

                transform.DOPunchScale(Vector3.one * .2f,.5f);
            }
        }
        void Behave()
        {
            // Room and type are checked before the roll, so a full stock or an empty display rolls
            // no chance.
            if(!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable())
            {
                return;
            }
            
            if(m_Type == PieceType.NONE)
            {
                return;
            }

            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "PRAYER_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            Trigger();            
        }

        public override void Trigger()
        {
            VisualEffect();
            // Adds one piece of the displayed type, passing this gambit's position to AddPiece.
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_Type, transform.position,false,false,false,false);
        }
    }
}
