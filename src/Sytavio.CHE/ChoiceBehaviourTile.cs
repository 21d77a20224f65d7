/*
 * Choice card that offers one tile for placement. Initialize swaps in the tile's UI visual, takes
 * the halo and highlight from it, fills localized texts and re-arms the card. Appear runs the
 * reveal timeline. OnClick works once per Initialize: it sends the tile type to TileManager, hides
 * the pachinko canvas and starts tile placement. Skip closes the pachinko without taking a tile,
 * and Translate reruns whenever the language changes.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Sytavio.CHE {
    public class ChoiceBehaviourTile : BaseChoiceBehaviour {
        [SerializeField] private SO_Tiles m_TileInfos;
        [SerializeField] private CanvasGroup m_CanvasGroup;
        
        [SerializeField] private Transform m_Button;
        
        [SerializeField] private TMP_Text m_TextSelection;
        [SerializeField] private TileType m_TileType;
        
        [SerializeField] private Transform m_VisualPlace;

        [SerializeField] private CanvasPachinko m_CanvasPachinko;
        
        [SerializeField] private Transform m_SkipButton;

        [SerializeField] private Transform m_Take;

        private void Start() {
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Translate;
        }

        private void OnDestroy() {
            if (SingletonMonoBehaviour<LocalizationManager>.Instance) {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Translate;
            }
        }

        /// <summary>
        /// With delay 0: the card scales in over 0.6 s, the highlight fades from 0.5 to 1.1 s and
        /// then shows the explanation, Take appears at 1.5 s and Skip at 2.5 s.
        /// </summary>
        public override void Appear(float delay) {
            m_SkipButton.DOKill();
            m_SkipButton.localScale = Vector3.zero;
            
            m_Take.DOKill();
            m_Take.localScale = Vector3.zero;
            
            m_CanvasGroup.DOFade(1, 0.3f);
            
            transform.localScale = Vector3.zero;
            
            m_IconHighlight.DOKill();
            m_IconHighlight.color = Color.white;
            
            transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack).SetDelay(delay);
            m_IconHighlight.DOFade(0, 0.6f).SetDelay(0.5f + delay).OnComplete(ShowExplanation);

            // The explanation is hidden at once and only comes back when the highlight fade
            // completes.
            HideExplanation();
            
            m_SkipButton.DOScale(Vector3.one, 0.4f).SetDelay(2f + delay + 0.5f);

            m_Take.DOScale(Vector3.one, 0.4f).SetDelay(1.5f + delay);
        }

        public void Initialize(SO_Tiles info) {
            // Only the first child is removed; Destroy takes effect at the end of the frame, so
            // the old visual exists briefly beside the new one.
            if (m_VisualPlace.childCount > 0) {
                Destroy(m_VisualPlace.GetChild(0).gameObject);
            }
            
            m_TileInfos = info;
            m_TileType = info.TileType;

            // Translate fills the raw description, and the next line then runs it through
            // RewriteDescription.
            Translate();
            m_Description.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(m_Description.text);
            
            var _Visual = Instantiate(info.Visual_UI, m_VisualPlace);

            // The halo and highlight come from the newly created visual, so Appear and OnClick
            // animate the current tile's parts.
            m_Halo = _Visual.GetComponent<TileUIReferences>().Halo;
            m_IconHighlight = _Visual.GetComponent<TileUIReferences>().Highlight;

            // Re-arms OnClick for this new offer.
            m_Used = false;

            m_Button.DOKill();
            m_Button.localScale = Vector3.zero;
            m_Button.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);

            m_IconHighlight.DOFade(0f, 0.4f).SetDelay(0.2f);
			
            foreach (var autoLayoutRebuilder in m_Rebuilder) {
                autoLayoutRebuilder.RebuildLayout();
            }
        }

        private void Translate() {
            // Nothing to translate before the first Initialize; this also covers language changes
            // that happen earlier.
            if (m_TileInfos == null) {
                return;
            }
            var _TraductionFile = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            m_Title.text = _TraductionFile["tile"][m_TileInfos.TileName];
            m_Description.text = _TraductionFile["tile"][m_TileInfos.TileDescription];

            m_TextSelection.text = _TraductionFile["choice"]["take"];
        }

        public override void OnClick() {
            // Guards against a double click placing the same tile twice.
            if (m_Used) {
                return;
            }
            
            m_Used = true;
            HideExplanation();
            m_Halo.gameObject.SetActive(false);

            m_Button.DOKill();
            m_Button.DOScale(Vector3.zero, 0.3f);

            // Each known type calls its own TileManager handler before placement starts; values
            // outside the listed cases throw.
            switch (m_TileType) {
                case TileType.NULL:
                    Debug.LogError("THIS CAN NOT HAPPEN");
                    break;
                case TileType.GOLD:
                    SingletonMonoBehaviour<TileManager>.Instance.TileIsGold();
                    break;
                case TileType.BENEDICTION:
                    SingletonMonoBehaviour<TileManager>.Instance.TileIsBenediction();
                    break;
                case TileType.SHIELD:
                    SingletonMonoBehaviour<TileManager>.Instance.TileIsShield();
                    break;
                case TileType.HUNTER:
                    SingletonMonoBehaviour<TileManager>.Instance.TileIsHunter();
                    break;
                case TileType.PHANTOM:
                    SingletonMonoBehaviour<TileManager>.Instance.TileIsPhantom();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Sytavio.Module.Audio.AudioManager.Play(AudioEvents.BigButton);
            m_CanvasPachinko.HidePachinko();
            // The interface is prepared with the tile type before GameManager switches to
            // placement.
            SingletonMonoBehaviour<InterfaceManager>.Instance.InitializeTilePlacement(m_TileType);
            SingletonMonoBehaviour<GameManager>.Instance.TilePlacement();
        }

        /// <summary>
        /// Tile choices have no left or right actions, so both overrides do nothing.
        /// </summary>
        public override void LeftClick() {
            return;
		}
        
        public override void RightClick() {
            return;
        }

        /// <summary>
        /// Enlarges the skip button by 10% while highlighted; UnHighlightSkipButton returns it to
        /// normal size.
        /// </summary>
        public void HighlightSkipButton() {
            m_SkipButton.DOKill();
            m_SkipButton.DOScale(Vector3.one * 1.1f, 0.2f);
        }
        
        public void UnHighlightSkipButton() {
            m_SkipButton.DOKill();
            m_SkipButton.DOScale(Vector3.one * 1f, 0.2f);
        }
        
        public void Skip() {
            Sytavio.Module.Audio.AudioManager.Play(AudioEvents.Close);
            m_CanvasPachinko.HidePachinko();
            m_CanvasPachinko.Close();
        }
    }
}
