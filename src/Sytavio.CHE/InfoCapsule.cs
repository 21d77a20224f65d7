/*
 * Shows one end-of-run statistic as a localized label plus a value or an icon, selected by the
 * serialized m_CapsuleInfo. Initialize reads the label from node["result"] under a key per case.
 * It takes the number from StatManager, or derives round and game from DataManager's current wave.
 * The two "most used" cases set the icon sprite instead of the value text. HideBeforeAppear
 * collapses and fades the parts, and Appear only tweens them back without resetting them, so
 * HideBeforeAppear should run first.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class InfoCapsule : MonoBehaviour
    {
        [SerializeField] private Image m_ValueContainer;
        [SerializeField] private Transform m_ValueContainerStartPosition;
        [SerializeField] private Transform m_ValueContainerEndPosition;
        [SerializeField] private TMP_Text m_TXT_Value;
        [SerializeField] private Image m_Icon;

        [SerializeField] private TMP_Text m_TXT_Description;
        /// <summary>
        /// Picks the statistic this instance shows. It is set per instance in the Inspector and
        /// defaults to GAME.
        /// </summary>
        [SerializeField] private CapsuleInfo m_CapsuleInfo = CapsuleInfo.GAME;

        public void Initialize(JSONNode node)
        {
            switch (m_CapsuleInfo)
            {
                case CapsuleInfo.PIECE_MOVED:
                    m_TXT_Description.text = node["result"]["piece_moved"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.PieceMoved.ToString();
                    break;
                case CapsuleInfo.PIECE_CAPTURED:
                    m_TXT_Description.text = node["result"]["piece_captured"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.PieceCaptured.ToString();
                    break;
                case CapsuleInfo.TILE_PLACED:
                    m_TXT_Description.text = node["result"]["tile_placed"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.TilePlaced.ToString();
                    break;
                case CapsuleInfo.GAMBIT_PURCHASED:
                    m_TXT_Description.text = node["result"]["gambit_purchased"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.GambitPurchased.ToString();
                    break;
                case CapsuleInfo.PIECE_PURCHASED:
                    m_TXT_Description.text = node["result"]["piece_purchased"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.PiecePurchased.ToString();
                    break;

                case CapsuleInfo.TOKEN_PURCHASED:
                    m_TXT_Description.text = node["result"]["token_purchased"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.TokenPurchased.ToString();
                    break;
                case CapsuleInfo.ROUND:
                    m_TXT_Description.text = node["result"]["round"];
                    // Waves are grouped five to a round, and integer division drops the remainder:
                    // CurrentWave 7 gives 7 / 5 + 1 = 2, shown as "2/5".
                    m_TXT_Value.text = (DataManager.Instance.Data.CurrentWave / 5 + 1) + "/" + 5;
                    break;
                case CapsuleInfo.GAME:
                    m_TXT_Description.text = node["result"]["game"];
                    // The remainder gives the game within the round: CurrentWave 7 gives 7 % 5 + 1
                    // = 3, shown as "3/5".
                    m_TXT_Value.text = (DataManager.Instance.Data.CurrentWave % 5 + 1) + "/" + 5;
                    break;
                case CapsuleInfo.REROLL:
                    m_TXT_Description.text = node["result"]["reroll"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.Reroll.ToString();
                    break;
                case CapsuleInfo.MOST_USED_PIECE:
                    m_TXT_Description.text = node["result"]["most_used_piece"];
                    // This case and MOST_USED_TILE leave m_TXT_Value untouched and present their
                    // result only through m_Icon.
                    m_Icon.sprite = SingletonMonoBehaviour<Library>.Instance.GetSprite(SingletonMonoBehaviour<StatManager>.Instance.GetMostUsedPiece());
                    break;
                case CapsuleInfo.MOST_USED_TILE:
                    m_TXT_Description.text = node["result"]["most_used_tile"];
                    var tile = SingletonMonoBehaviour<StatManager>.Instance.GetMostUsedTile();
                    var col = Color.white;
                    // When GetMostUsedTile returns TileType.NULL, the icon is made fully
                    // transparent rather than disabled. The tile sprite is still assigned below.
                    if (tile == TileType.NULL)
                    {
                        col.a = 0;
                    }
                    else
                    {
                        col.a = 1;
                    }
                    m_Icon.color = col;
                    m_Icon.sprite = SingletonMonoBehaviour<Library>.Instance.GetTileSprite(tile);
                    break;
                case CapsuleInfo.PIECE_LOST:
                    m_TXT_Description.text = node["result"]["piece_lost"];
                    m_TXT_Value.text = SingletonMonoBehaviour<StatManager>.Instance.PieceLost.ToString();
                    break;
                default:
                    // Any CapsuleInfo value without a case throws, so each new enum member needs
                    // its own case here.
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        [ContextMenu("HIDE BEFORE APPEAR")]
        public void HideBeforeAppear()
        {
            // A zero Y scale lets Appear grow the value text and icon vertically from flat. The
            // description and container are faded out instead, and the whole capsule is scaled to
            // zero.
            m_TXT_Value.transform.localScale = new Vector3(1, 0, 1);
            var col = m_TXT_Description.color;
            col.a = 0;
            m_TXT_Description.color = col;
            col = m_ValueContainer.color;
            col.a = 0;
            m_ValueContainer.color = col;
            transform.localScale = Vector3.zero;
            // m_Icon is optional, and capsules without one stop here.
            if (!m_Icon) return;
            m_Icon.transform.localScale = new Vector3(1, 0, 1);
        }

        [ContextMenu("APPEAR")]
        public void Appear(float delay = 0)
        {
            // Every step is offset by delay. The capsule pops in from 0 to 0.4 s, and the
            // container slides and fades in from 0.4 to 0.8 s. The description fades and grows to
            // 1.2 from 0.6 to 1.0 s, then shrinks back from 1.3 to 1.5 s. The value text and icon
            // pop from 0.8 to 1.2 s.
            AudioManager.Play(AudioEvents.BigButton, false, Random.Range(0.8f, 1.1f), delay: delay);
            transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(delay);
            // Snapping to the start marker first makes every call replay the slide from the same
            // place.
            m_ValueContainer.transform.localPosition = m_ValueContainerStartPosition.localPosition;
            m_ValueContainer.transform.DOLocalMove(m_ValueContainerEndPosition.localPosition, 0.4f).SetDelay(delay + 0.4f);
            m_ValueContainer.DOFade(1, 0.4f).SetDelay(delay + 0.4f);

            m_TXT_Value.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(0.8f + delay);
            m_TXT_Description.DOFade(1, 0.4f).SetDelay(0.6f + delay);
            m_TXT_Description.transform.DOScale(Vector3.one * 1.2f, 0.4f).SetDelay(0.6f + delay);
            m_TXT_Description.transform.DOScale(Vector3.one, 0.2f).SetDelay(1.3f + delay);

            if (!m_Icon) return;
            m_Icon.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(0.8f + delay);
        }
    }
}
