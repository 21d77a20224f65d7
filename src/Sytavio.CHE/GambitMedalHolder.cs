/*
 * Fills a medal panel for one gambit ID. It reads the localized "medal" table, finds the highest
 * medal tier the ID holds, shows that tier's medal object and every lower one, and sets the title
 * for that tier. The "&" placeholder in the description is then replaced with a sprite tag chosen
 * for that tier.
 */
using Sytavio.Core;
using DG.Tweening;
using Febucci.UI.Core;
using TMPro;
using UnityEngine;


namespace Sytavio.CHE
{
    public class GambitMedalHolder : MonoBehaviour
    {
        [SerializeField] GameObject m_PAWN_Medal;
        [SerializeField] GameObject m_ROOK_Medal;
        [SerializeField] GameObject m_KNIGHT_Medal;
        [SerializeField] GameObject m_BISHOP_Medal;
        [SerializeField] GameObject m_QUEEN_Medal;
        [SerializeField] GameObject m_KING_Medal;

        [SerializeField] TMP_Text m_TextTitleMedal;
        [SerializeField] TMP_Text m_TextDescriptionMedal;

        public void Initialize(string ID)
        {
            // Every text below comes from this "medal" section, looked up by key and cast to
            // string.
            var traduction = LocalizationManager.Instance.GetTraduction()["medal"];

            // The description is reset from the table on each call, so the replacement at the end
            // always works on fresh text and not on the previous result.
            m_TextDescriptionMedal.text = (string)traduction["description"];
            // Stays empty when no medal is held, so the final Replace deletes the "&" from the
            // description.
            string sprite = "";
            // Tiers are tried from KING down to PAWN, and the first one held wins, so a gambit
            // with several medals shows only its highest. For example, QUEEN activates the pawn
            // through queen objects and hides the king object.
            if (GambitMedalManager.Instance.HasGambitMedal(ID, DIFFICULTY.KING))
            {
                m_TextTitleMedal.text = (string)traduction["king-medal"];
                m_PAWN_Medal.SetActive(true);
                m_ROOK_Medal.SetActive(true);
                m_KNIGHT_Medal.SetActive(true);
                m_BISHOP_Medal.SetActive(true);
                m_QUEEN_Medal.SetActive(true);
                m_KING_Medal.SetActive(true);
                sprite = "<sprite=9>";
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(ID, DIFFICULTY.QUEEN))
            {
                m_TextTitleMedal.text = (string)traduction["queen-medal"];
                m_PAWN_Medal.SetActive(true);
                m_ROOK_Medal.SetActive(true);
                m_KNIGHT_Medal.SetActive(true);
                m_BISHOP_Medal.SetActive(true);
                m_QUEEN_Medal.SetActive(true);
                m_KING_Medal.SetActive(false);
                sprite = "<sprite=10>";
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(ID, DIFFICULTY.BISHOP))
            {
                m_TextTitleMedal.text = (string)traduction["bishop-medal"];
                m_PAWN_Medal.SetActive(true);
                m_ROOK_Medal.SetActive(true);
                m_KNIGHT_Medal.SetActive(true);
                m_BISHOP_Medal.SetActive(true);
                m_QUEEN_Medal.SetActive(false);
                m_KING_Medal.SetActive(false);
                sprite = "<sprite=8>";
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(ID, DIFFICULTY.KNIGHT))
            {
                m_TextTitleMedal.text = (string)traduction["knight-medal"];
                m_PAWN_Medal.SetActive(true);
                m_ROOK_Medal.SetActive(true);
                m_KNIGHT_Medal.SetActive(true);
                m_BISHOP_Medal.SetActive(false);
                m_QUEEN_Medal.SetActive(false);
                m_KING_Medal.SetActive(false);
                sprite = "<sprite=7>";
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(ID, DIFFICULTY.ROOK))
            {
                m_TextTitleMedal.text = (string)traduction["rook-medal"];
                m_PAWN_Medal.SetActive(true);
                m_ROOK_Medal.SetActive(true);
                m_KNIGHT_Medal.SetActive(false);
                m_BISHOP_Medal.SetActive(false);
                m_QUEEN_Medal.SetActive(false);
                m_KING_Medal.SetActive(false);
                sprite = "<sprite=6>";
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(ID, DIFFICULTY.PAWN))
            {
                m_TextTitleMedal.text = (string)traduction["pawn-medal"];
                m_PAWN_Medal.SetActive(true);
                m_ROOK_Medal.SetActive(false);
                m_KNIGHT_Medal.SetActive(false);
                m_BISHOP_Medal.SetActive(false);
                m_QUEEN_Medal.SetActive(false);
                m_KING_Medal.SetActive(false);
                sprite = "<sprite=5>";
            }
            else
            {
                // With no medal, every object is hidden and the title keeps whatever text it had;
                // only the description is rewritten.
                m_PAWN_Medal.SetActive(false);
                m_ROOK_Medal.SetActive(false);
                m_KNIGHT_Medal.SetActive(false);
                m_BISHOP_Medal.SetActive(false);
                m_QUEEN_Medal.SetActive(false);
                m_KING_Medal.SetActive(false);
            }
            // For example, with a ROOK medal, each "&" in the description becomes the tag chosen
            // in the ROOK branch.
            m_TextDescriptionMedal.text = m_TextDescriptionMedal.text.Replace("&", sprite);
        }
    }
}
