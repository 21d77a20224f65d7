/*
 * Sell-price panel for a chess piece. Start finds the BasePieceBehaviour above it and its own
 * Canvas. Show displays the price and Hide scales the panel out, both guarded by m_IsShowing and
 * the tutorial flag. While the piece's modifier reports glitching, Show turns on the glitch
 * outline and Update swaps the price for a random entry of m_GlitchySymbols at random intervals. A
 * game-state listener lifts the canvas above the wheel game and drops it back afterwards.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class PieceInfo : BaseInfos
    {
        [SerializeField]
        private int m_DefaultSortingOrder = 19;

        [SerializeField]
        private SpriteRenderer m_GlitchOutline = null;
        /// <summary>
        /// Candidates for the scrambled price text; one is picked at random on each swap.
        /// </summary>
        private string[] m_GlitchySymbols = new string[] { "&!", "%ç", "(£", "#?", "é", "^*", "?&", "+=", "€z" };

        private float m_MinInterval = 0.1f;
        private float m_MaxInterval = 0.5f;

        [SerializeField]
        private AutoLayoutRebuilder[] m_Rebuilders = null;

        private BasePieceBehaviour m_Piece;
        private Canvas m_Canvas;

        /// <summary>
        /// m_NextChangeTime starts at 0, so the first glitching frame swaps the text at once;
        /// ResetTimer then draws the next interval.
        /// </summary>
        private float m_Timer = 0;
        private float m_NextChangeTime = 0;

        #region BaseMethods

        private void Start()
        {
            m_Piece = GetComponentInParent<BasePieceBehaviour>();
            m_Canvas = GetComponent<Canvas>();
            m_NextChangeTime = 0;
            GameManager.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            // Entering WHEEL_GAME raises the order by 100, so the default 19 becomes 119. The
            // first state change after leaving it restores the default, and any other transition
            // leaves the order as it is.
            if (state == State.WHEEL_GAME)
            {
                m_Canvas.sortingOrder = m_DefaultSortingOrder + 100;
            }
            else if (GameManager.Instance.PreviousState == State.WHEEL_GAME)
            {
                m_Canvas.sortingOrder = m_DefaultSortingOrder;
            }
        }

        #endregion

        #region AbstractMethod

        protected override string GetPrice()
        {
            return "$" + SellManager.Instance.GetSellPrice(m_Piece).ToString();
        }

        private void Update()
        {
            // Runs every frame whether or not the panel is shown, but only for glitching pieces.
            if (!m_Piece.Modifier.IsGlitching) return;
            m_Timer += Time.deltaTime;
            if (m_Timer >= m_NextChangeTime)
            {
                // With int arguments Random.Range excludes the upper bound, so the index always
                // stays inside the array.
                m_TextCost.text = "$" + m_GlitchySymbols[Random.Range(0, m_GlitchySymbols.Length)];
                ResetTimer();
            }

        }

        private void ResetTimer()
        {
            m_Timer = 0;
            // The float overload includes both ends, so the next swap comes 0.1 to 0.5 s later.
            m_NextChangeTime = Random.Range(m_MinInterval, m_MaxInterval);
        }

        public override void Show()
        {
            if (m_IsShowing)
            {
                return;
            }
            // Before the tutorial flag is set, Show does nothing and m_IsShowing stays false.
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                return;
            }

            m_Piece.SetVisualOnFirstPlace();

            Traduction();

            transform.DOKill();
            // The root snaps to full size, undoing the zero scale Hide leaves, while the container
            // eases in.
            transform.localScale = Vector3.one;
            m_IsShowing = true;
            m_Container.DOKill();
            m_Container.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutExpo);
            if (m_Piece.Modifier.IsGlitching)
            {
                m_GlitchOutline.enabled = true;
                m_TextCost.text = "$" + m_GlitchySymbols[Random.Range(0, m_GlitchySymbols.Length)];
            }
            else
            {
                m_TextCost.text = GetPrice();
            }

            foreach (AutoLayoutRebuilder layout in m_Rebuilders)
            {
                layout.RebuildLayout();
            }
        }

        public override void Hide()
        {
            if (!m_IsShowing)
                return;

            // Before the tutorial flag is set, Hide returns early and m_IsShowing stays true.
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                return;
            }
            // The piece keeps its highlighted visual while it is the current selection.
            if (SelectionManager.Instance.CurrentPiece != m_Piece)
            {
                m_Piece.SetVisualOnDefault();
            }
            m_Piece.SellFillController.Value = 0;
            m_GlitchOutline.enabled = false;
            m_IsShowing = false;
            transform.DOKill();
            transform.localScale = Vector3.zero;
            m_Container.DOKill();
            // The container collapses on X only, and Show scales it back to one.
            m_Container.DOScale(new Vector3(0, 1, 1), 0.25f);
        }
        #endregion
    }
}
