/*
 * Shows one explanation card for a gambit effect or tile type, choosing localized title and body
 * text and animating the card in each time it is enabled. The text is chosen first by a flag that
 * overrides everything, then by m_Focus, and then by m_TileType for focus values not listed. The
 * entry delay grows by 0.2 s for each active sibling before this card under m_Parent, so cards in
 * a group appear one after another. Disabling the card stops its tweens and shrinks it to zero, so
 * the next enable starts from the hidden state.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitExplanation : MonoBehaviour
    {
        [Header("PARAMETERS")]
        [SerializeField] private Gambit_Focus m_Focus = Gambit_Focus.WAIT;
        [SerializeField] private TileType m_TileType;
        [Header("COMPONENTS")]
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_Parent;
        [SerializeField] private TMP_Text m_Title;
        [SerializeField] private TMP_Text m_Explanation;
        /// <summary>
        /// When set, the considered-as texts are shown whatever m_Focus and m_TileType hold.
        /// </summary>
        [SerializeField] private bool m_ConsidederAs;

        #region UNITY METHODS
        private void OnEnable()
        {
            Traduction();

            // With two active siblings before this card, delayFactor becomes 0.4, and both tweens
            // start after 0.65 s.
            float delayFactor = 0.0f;

            // Inactive siblings are skipped, and the loop stops at this card. If this card is not
            // a direct child of m_Parent, every active child is counted.
            for (int i = 0; i < m_Parent.childCount; i++)
            {
                Transform child = m_Parent.GetChild(i);

                if (!child.gameObject.activeSelf)
                    continue;

                if (child.gameObject == gameObject)
                    break;

                delayFactor += 0.2f;
            }

            m_Container.DOKill();
            // The card starts tilted 30 degrees around Z and rotates back upright with an
            // overshooting ease. Its scale grows from its current value, which is zero after
            // OnDisable, to one over 0.25 s.
            m_Container.localRotation = Quaternion.Euler(Vector3.forward * 30);
            m_Container.DORotate(Vector3.zero, 0.65f, RotateMode.Fast).SetEase(Ease.OutBack).SetDelay(0.25f + delayFactor);
            m_Container.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetDelay(0.25f + delayFactor);
        }

        private void OnDisable()
        {
            m_Container.DOKill();
            m_Container.localScale = Vector3.zero;
        }
        #endregion
        #region METHODS
        private void Traduction()
        {
            // Both keys stay empty unless a branch below fills them.
            string title = "";
            string explanation = "";

            if (m_ConsidederAs)
            {
                title = "considered-as-explanation-title";
                explanation = "considered-as-explanation";
            }
            else
            {
                switch (m_Focus)
                {
                    case Gambit_Focus.GOLDEN:
                        title = "golden-explanation-title";
                        explanation = "golden-explanation";
                        break;

                    case Gambit_Focus.BLESS:
                        title = "benediction-explanation-title";
                        explanation = "benediction-explanation";
                        break;

                    case Gambit_Focus.TRAP:
                        title = "trap-explanation-title";
                        explanation = "trap-explanation";
                        break;

                    case Gambit_Focus.PROTECTIVE:
                        title = "protect-explanation-title";
                        explanation = "protect-explanation";
                        break;

                    case Gambit_Focus.WAIT:
                        title = "wait-explanation-title";
                        explanation = "wait-explanation";
                        break;

                    case Gambit_Focus.PROMOTION:
                        title = "promotion-explanation-title";
                        explanation = "promotion-explanation";
                        break;

                    case Gambit_Focus.PHANTOM:
                        title = "phantom-explanation-title";
                        explanation = "phantom-explanation";
                        break;

                    case Gambit_Focus.LANDING:
                        title = "land-explanation-title";
                        explanation = "land-explanation";
                        break;

                    // Any focus value not matched above falls back to the tile type.
                    default:
                        switch (m_TileType)
                        {
                            // NULL leaves both keys empty and still reaches the lookups below. A
                            // tile type not listed returns early without touching the texts.
                            case TileType.NULL:
                                break;

                            case TileType.GOLD:
                                title = "golden-tile-explanation-title";
                                explanation = "golden-tile-explanation";
                                break;

                            case TileType.BENEDICTION:
                                title = "bless-tile-explanation-title";
                                explanation = "bless-tile-explanation";
                                break;

                            case TileType.SHIELD:
                                title = "protect-tile-explanation-title";
                                explanation = "protect-tile-explanation";
                                break;

                            case TileType.HUNTER:
                                title = "trap-tile-explanation-title";
                                explanation = "trap-tile-explanation";
                                break;

                            case TileType.PHANTOM:
                                title = "phantom-tile-explanation-title";
                                explanation = "phantom-tile-explanation";
                                break;

                            default:
                                return;
                        }
                        break;
                }
            }
            // Both texts come from the gambit-more section of the current translation, and the
            // body also passes through RewriteDescription before display.
            m_Title.text = (string)LocalizationManager.Instance.GetTraduction()["gambit-more"][title];
            m_Explanation.text = LocalizationManager.Instance.RewriteDescription((string)LocalizationManager.Instance.GetTraduction()["gambit-more"][explanation]);
        }
        #endregion
    }
}
