/*
 * Shows how many of the player's pieces are on the board against the allowed limit while a stock
 * piece is held. Selecting a stock piece triggers Initialize, which writes the label and count and
 * turns on a pulsing colour when the limit is reached. Releasing the piece triggers Reset, which
 * rewrites the count a moment later through a coroutine. Update does the pulsing for as long as
 * the flag set by Initialize stays on.
 */
namespace Sytavio.CHE
{
    using System.Collections;
    using Sytavio.Core;
    using TMPro;
    using UnityEngine;

    public class ButtonBoardInfoContainer : MonoBehaviour
    {
        #region REFERENCES

        [SerializeField] private TMP_Text m_PiecesText;
        [SerializeField] private TMP_Text m_CountText;

        [SerializeField] private Color m_FeedbackCantPutPieceColor = Color.red;
        [SerializeField] private Color m_DefaultColor = Color.black;

        #endregion REFERENCES

        #region PRIVATE

        private bool m_LerpColor;
        private Coroutine m_Coroutine;

        #endregion PRIVATE

        #region METHODS

        private void Start()
        {
            // These subscriptions are removed in OnDestroy; both handlers receive the piece but
            // never read it.
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSelectStockPiece += Initialize;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnReleaseStockPiece += Reset;
        }

        private void OnDestroy()
        {
            // The implicit bool check on the singleton skips unsubscribing when the manager is
            // already destroyed or absent.
            if (!SingletonMonoBehaviour<SelectionManager>.Instance) return;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSelectStockPiece -= Initialize;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnReleaseStockPiece -= Reset;
        }

        private void Initialize(BasePieceBehaviour piece)
        {
            m_LerpColor = false;
            m_CountText.color = m_DefaultColor;
            m_PiecesText.text = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["board-placement"]["pieces"];

            int playerPiecesInBoardCount = SingletonMonoBehaviour<BoardManager>.Instance.GetPlayerPiecesInBoardCount();
            int extraPieceForOshiya = SingletonMonoBehaviour<ChessDataManager>.Instance.MaxPieceOnBoard;
            int oshiyaGambit = 0;

            if (SingletonMonoBehaviour<GambitManager>.Instance.OshiyaGambit)
            {
                oshiyaGambit = 1;
            }
            // The limit is MaxPieceOnBoard plus one when the Oshiya gambit is active. For example,
            // with 5 pieces placed, a max of 5 and the gambit on, the text reads 5/6 and no pulse
            // starts.
            m_CountText.text = $"{playerPiecesInBoardCount}/{extraPieceForOshiya + oshiyaGambit}";

            if(playerPiecesInBoardCount >= (extraPieceForOshiya + oshiyaGambit))
            {
                m_LerpColor = true;
            }
        }

        private void Reset(BasePieceBehaviour piece)
        {
            // Only the latest delayed refresh is kept, so rapid releases do not stack coroutines.
            // The pulse flag is left as Initialize set it, since only Initialize clears it.
            if(m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }
            m_Coroutine = StartCoroutine(CO_UpdateUI(0.1f));
        }

        private IEnumerator CO_UpdateUI(float delay)
        {
            yield return new WaitForSeconds(delay);
            int extraPieceForOshiya = 0;

            if (SingletonMonoBehaviour<GambitManager>.Instance.OshiyaGambit)
            {
                extraPieceForOshiya = 1;
            }

            int playerPiecesInBoardCount = SingletonMonoBehaviour<BoardManager>.Instance.GetPlayerPiecesInBoardCount();
            int maxPiece = SingletonMonoBehaviour<ChessDataManager>.Instance.MaxPieceOnBoard;
            m_CountText.text = $"{playerPiecesInBoardCount}/{maxPiece + extraPieceForOshiya}";
        }

        private void Update()
        {
            if (!m_LerpColor) return;
            // PingPong over Time.time with length 1 swings the blend from 0 to 1 and back every
            // two seconds.
            m_CountText.color = Color.Lerp(m_DefaultColor, m_FeedbackCantPutPieceColor, Mathf.PingPong(Time.time, 1f));
        }

        #endregion METHODS
    }
}
