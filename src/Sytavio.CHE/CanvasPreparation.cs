/*
 * Runs the preparation screen shown before combat. OnEnable snaps every panel back to its hidden
 * place and then queues delayed DOTween slides, fades and swoosh sounds whose timing depends on
 * the tutorial flags and the current wave. The count of the player's pieces on the board is kept
 * from selection and sell events and recounted from the scene four seconds after enabling.
 * UpdateUI enables the launch button only while that count lies between 1 and the allowed maximum.
 * Ready slides the panels out and, after a short wait, calls GameManager.InGame; Update drives the
 * looping boss ray, the limit pulse and the tutorial arrow.
 */
using System;
using System.Collections;
using Sytavio.Audio;
using Sytavio.CHE;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Selectable = UnityEngine.UI.Selectable;

namespace Sytavio.CHE
{
    /// <summary>
    /// Preparation phase (in brief = 'selection phase'). The player has to organised his pieces before the
    /// combat phase. He's works board game-like.
    /// </summary>
    public class CanvasPreparation : SingletonMonoBehaviour<CanvasPreparation>
    {
        /// <summary>
        /// The strategy banner rests at DefaultPlace (hidden) and slides to PlaceToReach in
        /// ShowPreparationLayout. PrepareAnimation snaps it back to DefaultPlace and Hide tweens it
        /// there.
        /// </summary>
        [SerializeField] Transform m_PrepareYourStrategyContainer;
        [SerializeField] Transform m_PrepareYourStrategyPlaceToReach;
        [SerializeField] Transform m_PrepareYourStrategyDefaultPlace;

        /// <summary>
        /// The opponent-plays-first banner uses the same hidden and shown pair, but it only slides
        /// in when element 1 of StrainManager's TemporaryStrain is true.
        /// </summary>
        [SerializeField] Transform m_OpponentPlayFirst;
        [SerializeField] Transform m_OpponentPlayFirstPlaceToReach;
        [SerializeField] Transform m_OpponentPlayFirstDefaultPlace;

        [SerializeField] Transform m_Arrow;

        [SerializeField] CanvasGroup m_ContainerCanvasGroup;

        [SerializeField] TMP_Text m_TextChessPieceAvailable;
        [SerializeField] ButtonLaunchGameBehaviour m_ButtonLaunchBehaviour;

        [Header("> ANIMATIONS")]

        [Header("Pieces Limit")]

        [SerializeField] Color m_LimitTextWarningColor = Color.red;
        /// <summary>
        /// Restored by UpdateUI when the count is back in range. Both colours default to red, so
        /// the text only changes colour if the inspector sets them differently.
        /// </summary>
        [SerializeField] Color m_LimitTextDefaultColor = Color.red;
        /// <summary>
        /// Set by UpdateUI when the count is out of range. While it is true, Update pulses the
        /// counter's scale.
        /// </summary>
        [SerializeField] bool m_LimitReached;

        /// <summary>
        /// Upper bound of the pulse. Update adds 1 to a PingPong over (m_ScaleMax - 1), so 1.2
        /// makes the scale swing between 1 and 1.2.
        /// </summary>
        [SerializeField] float m_ScaleMax = 1.2f;
        [SerializeField] float m_ScaleFeedbackSpeed = 0.5f;

        [SerializeField] Image m_RayBossUI;
        /// <summary>
        /// Degrees per second around the Z axis, applied every frame in Update. The sign sets the
        /// direction of spin.
        /// </summary>
        [SerializeField] float m_RotationSpeed = -20;
        [SerializeField] Color m_LerpRayBossColor_1 = Color.red;
        [SerializeField] Color m_LerpRayBossColor_2 = Color.black;

        /// <summary>
        /// Each of the three panel groups below has a starting (hidden) place and a visible place.
        /// PrepareAnimation snaps them to the start, Appear and ShowProgression move them to the
        /// visible place, and Hide tweens them back.
        /// </summary>
        [SerializeField] Transform m_ContainerParent;
        [SerializeField] Transform m_ContainerStartingPlace;
        [SerializeField] Transform m_ContainerVisiblePlace;

        [Space(5)]
        [SerializeField] Transform m_ProgressionContainerParent;
        [SerializeField] Transform m_ProgressionContainerStartingPlace;
        [SerializeField] Transform m_ProgressionContainerVisiblePlace;

        [Space(5)]
        [SerializeField] Transform m_BossInfoContainerParent;
        [SerializeField] Transform m_BossInfoContainerStartingPlace;
        [SerializeField] Transform m_BossInfoContainerVisiblePlace;

        [Header("> TEXTS")]
        [SerializeField] TMP_Text m_TextPieces;
        [SerializeField] TMP_Text m_TextGO;
        [SerializeField] TMP_Text m_TextPrepareYourStrategy;

        [SerializeField] TMP_Text m_TextGameProgression;
        [SerializeField] TMP_Text m_TextRoundProgression;

        /// <summary>
        /// A separate game and round banner, used only by the intro sequence in Appear when the
        /// playtest tutorial is done.
        /// </summary>
        [SerializeField] CanvasGroup m_ProgressionCanvasGroup;
        [SerializeField] Transform m_ProgressionPlaceToReach;
        [SerializeField] Transform m_ProgressionHiddenPlace;

        /// <summary>
        /// Decorative bars whose width Appear tweens from 0 to 1000 and back to 0, with the height
        /// held at 15.
        /// </summary>
        [SerializeField] RectTransform m_Bar_1;
        [SerializeField] RectTransform m_Bar_2;

        [Space(5)]
        [SerializeField] TMP_Text m_TextGame;
        [SerializeField] TMP_Text m_TextRound;

        [Space(5)]
        [SerializeField] TMP_Text m_TextBossIncoming;
        [SerializeField] TMP_Text m_TextBossName;
        [SerializeField] TMP_Text m_BossPowerDescription;

        [Space(5)]
        [SerializeField] TMP_Text m_TextOpponentPlaysFirst;

        [Header("BOSS")]
        [SerializeField] GameObject m_BossMaskEffectContainer;

        [Header("TUTORIAL")]
        [SerializeField] CanvasGroup m_ArrowGroup;
        [SerializeField] Transform m_ArrowTutorial;
        [SerializeField] Transform m_ArrowTutorial_Pos_1;
        [SerializeField] Transform m_ArrowTutorial_Pos_2;
        /// <summary>
        /// Toggled by ShowArrow and HideArrow. While it is true, Update slides the tutorial arrow
        /// between its two positions.
        /// </summary>
        [SerializeField] bool m_MoveArrow;
        /// <summary>
        /// Update uses PingPong(Time.time * speed, 1), so one pass from Pos_1 to Pos_2 takes 1 /
        /// speed seconds, which is 0.1 s at the default of 10.
        /// </summary>
        [SerializeField] float m_ArrowSpeed = 10.0f;
        [SerializeField] Selectable m_BoardSelectable;
        /// <summary>
        /// Disabled by PrepareAnimation and Hide, and enabled again only in FocusBoard once the
        /// board container has finished sliding in.
        /// </summary>
        [SerializeField] NavigationLayer m_NavigationLayer;

        /// <summary>
        /// Player pieces currently on the board. It starts at 3, is adjusted by the piece events,
        /// and is overwritten by ComputeChessPiecesOnBoard four seconds after each enable.
        /// </summary>
        private int m_PieceOnBoard = 3;

        public GameObject ButtonReady => m_ButtonLaunchBehaviour.gameObject;

        [Header("Juice")]
        [SerializeField] ParticleSystem m_PS_GO;


        /// <summary>
        /// Set in OnEnable and cleared by the first Ready call, so pressing Ready again during the
        /// same showing does nothing.
        /// </summary>
        private bool m_Ready;
        /// <summary>
        /// Subscriptions are made once in Start rather than in OnEnable, so these handlers keep
        /// receiving events while the canvas is disabled.
        /// </summary>
        private void Start()
        {
            SellManager.Instance.OnSellPiece += CheckIfShouldDecreasePieceOnBoardCount;
            SelectionManager.Instance.OnPutPieceOnBoard += IncreasePieceOnBoardCount;
            SelectionManager.Instance.OnPutPieceInStock += DecreasePieceOnBoardCount;
            GambitManager.Instance.OnSellOshiyaGambit += UpdateUI;
            GambitManager.Instance.OnOshiyaGambitAppear += UpdateUI;
            LocalizationManager.Instance.OnChangeLanguage += TryToTranslate;
        }

        private void OnDestroy()
        {
            // Each manager is tested before unsubscribing because during teardown it may already
            // be destroyed, and a destroyed Unity object tests as false.
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPutPieceOnBoard -= IncreasePieceOnBoardCount;
                SelectionManager.Instance.OnPutPieceInStock -= DecreasePieceOnBoardCount;
            }

            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellPiece -= CheckIfShouldDecreasePieceOnBoardCount;
            }

            if (GambitManager.Instance)
            {
                GambitManager.Instance.OnSellOshiyaGambit -= UpdateUI;
                GambitManager.Instance.OnOshiyaGambitAppear -= UpdateUI;
            }

            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= TryToTranslate;
            }
        }

        /// <summary>
        /// A language change is ignored while the panel is inactive, because OnEnable calls
        /// Translation again 0.1 s after the panel is shown.
        /// </summary>
        private void TryToTranslate()
        {
            if (!gameObject.activeSelf)
                return;
            Translation();
        }

        private void Update()
        {
            // The boss ray spins continuously, and its colour ping-pongs between the two colours
            // over one second each way.
            m_RayBossUI.transform.Rotate(Vector3.forward * Time.deltaTime * m_RotationSpeed);
            m_RayBossUI.color = Color.Lerp(m_LerpRayBossColor_1, m_LerpRayBossColor_2, Mathf.PingPong(Time.time, 1));

            if (m_LimitReached)
            {
                // Example with speed 0.5 and max 1.2: PingPong(t * 0.5, 0.2) reaches 0.2 at t =
                // 0.4 s, so the scale goes from 1 to 1.2 and back every 0.8 s.
                m_TextChessPieceAvailable.transform.localScale =
                    Vector3.one * (Mathf.PingPong(Time.time * m_ScaleFeedbackSpeed, m_ScaleMax - 1) + 1);
            }

            // Everything below this return only runs while the tutorial arrow is active.
            if (!m_MoveArrow)
                return;

            float percentage = Mathf.PingPong(Time.time * m_ArrowSpeed, 1);
            m_ArrowTutorial.position = Vector3.Lerp(m_ArrowTutorial_Pos_1.position, m_ArrowTutorial_Pos_2.position,
                percentage);
        }

        /// <summary>
        /// Selling a piece that sits in stock leaves the count unchanged, because stock pieces were
        /// never counted as on the board.
        /// </summary>
        private void CheckIfShouldDecreasePieceOnBoardCount(BasePieceBehaviour piece)
        {
            if (piece.InStock) return;
            DecreasePieceOnBoardCount(piece);
        }

        /// <summary>
        /// Order matters here: PrepareAnimation kills old tweens and resets positions before Appear
        /// queues new ones. The recount waits 4 s, which is after the Appear sequence has started.
        /// </summary>
        private void OnEnable()
        {
            PrepareAnimation();
            m_Ready = true;
            Appear();
            Invoke(nameof(Translation), 0.1f);
            Invoke(nameof(ComputeChessPiecesOnBoard), 4.0f);
        }

        /// <summary>
        /// Fills every label from the current localization JSON. The round and game labels append
        /// the current wave and game numbers, and those texts are copied to the progression banner.
        /// </summary>
        private void Translation()
        {
            JSONNode translationFile = LocalizationManager.Instance.GetTraduction();

            m_TextPieces.text = (string) translationFile["board-placement"]["pieces"];
            m_TextGO.text = (string) translationFile["board-placement"]["go"];
            m_TextPrepareYourStrategy.text = (string) translationFile["board-placement"]["strategy"];
            m_TextRound.text = (string) translationFile["board-placement"]["round"] + " " +
                               ChessDataManager.Instance.GetCurrentWave();
            m_TextGame.text = (string) translationFile["board-placement"]["game"] + " " +
                              ChessDataManager.Instance.GetCurrentGame();

            m_TextRoundProgression.text = m_TextRound.text;
            m_TextGameProgression.text = m_TextGame.text;

            m_TextBossIncoming.text = (string) translationFile["boss-infos"]["incoming-info"];
            m_TextOpponentPlaysFirst.text = (string)translationFile["strain"]["play-first-disclaimer"];

            // The keys start with the computer values. An unlisted Boss value throws, which leaves
            // the boss name and power texts as they were.
            string nameOfBossToTranslate = "computer-name";
            string powerOfBossToTranslate = "computer-power";
            switch (BossManager.Instance.GetCurrentBoss())
            {
                case Boss.COMPUTER:
                    nameOfBossToTranslate = "computer-name";
                    powerOfBossToTranslate = "computer-power";
                    break;
                case Boss.GEISHA:
                    nameOfBossToTranslate = "geisha-name";
                    powerOfBossToTranslate = "geisha-power";
                    break;
                case Boss.MASK:
                    nameOfBossToTranslate = "mask-name";
                    powerOfBossToTranslate = "mask-power";
                    break;
                case Boss.PORTAL:
                    nameOfBossToTranslate = "portal-name";
                    powerOfBossToTranslate = "portal-power";
                    break;
                case Boss.CLOCK:
                    nameOfBossToTranslate = "clock-name";
                    powerOfBossToTranslate = "clock-power";
                    break;
                case Boss.DEER:
                    nameOfBossToTranslate = "deer-name";
                    powerOfBossToTranslate = "deer-power";
                    break;
                case Boss.FISH:
                    nameOfBossToTranslate = "fish-name";
                    powerOfBossToTranslate = "fish-power";
                    break;
                case Boss.FINAL:
                    nameOfBossToTranslate = "final-name";
                    powerOfBossToTranslate = "final-power";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            m_TextBossName.text = (string) translationFile["boss-infos"][nameOfBossToTranslate];
            m_BossPowerDescription.text = (string) translationFile["boss-infos"][powerOfBossToTranslate];
        }

        /// <summary>
        /// DOKill stops any running fade so that ShowArrow and HideArrow never tween the alpha at
        /// the same time. The arrow fades in after a 0.5 s delay.
        /// </summary>
        public void ShowArrow()
        {
            m_MoveArrow = true;
            m_ArrowGroup.DOKill();
            m_ArrowGroup.DOFade(1, 0.65f).SetDelay(0.5f);
        }

        public void HideArrow()
        {
            m_MoveArrow = false;
            m_ArrowGroup.DOKill();
            m_ArrowGroup.DOFade(0, 0.1f);
        }

        /// <summary>
        /// Rebuilds the count from the scene: every BasePieceBehaviour that is neither black nor in
        /// stock counts as one. This corrects any drift left by the incremental event counting.
        /// </summary>
        private void ComputeChessPiecesOnBoard()
        {
            int counter = 0;
            BasePieceBehaviour[] pieces = FindObjectsOfType<BasePieceBehaviour>();
            foreach (var piece in pieces)
            {
                //Ignore black piece. Neither Eat Everything black piece nor ennemy piece
                if (piece.PieceColor == PieceColor.BLACK || piece.InStock)
                    continue;
                counter++;
            }

            m_PieceOnBoard = counter;
            UpdateUI();
        }

        private void IncreasePieceOnBoardCount(BasePieceBehaviour a)
        {
            m_PieceOnBoard++;
            UpdateUI();
        }


        /// <summary>
        /// The limit is MaxPieceOnBoard, raised by 1 while the Oshiya gambit is held. Example: with
        /// a maximum of 5 and the gambit, 6 pieces shows "6/6" and is valid, while 7 shows "7/6"
        /// and disables the launch button.
        /// </summary>
        private void UpdateUI()
        {
            int oshiyaGambitValue = 0;
            if (GambitManager.Instance.OshiyaGambit)
            {
                oshiyaGambitValue = 1;
            }

            m_TextChessPieceAvailable.text = m_PieceOnBoard + "/" +
                                             (ChessDataManager.Instance.MaxPieceOnBoard + oshiyaGambitValue);
            // Zero pieces also counts as invalid, so the player cannot launch with an empty board.
            if (m_PieceOnBoard <= 0 ||
                m_PieceOnBoard > ChessDataManager.Instance.MaxPieceOnBoard + oshiyaGambitValue)
            {
                m_LimitReached = true;
                m_TextChessPieceAvailable.color = m_LimitTextWarningColor;
                m_ButtonLaunchBehaviour.DisableButton();
            }
            else
            {
                m_LimitReached = false;
                // Resets the scale because the pulse in Update stops at whatever scale it last
                // set.
                m_TextChessPieceAvailable.transform.localScale = Vector3.one;
                m_TextChessPieceAvailable.color = m_LimitTextDefaultColor;
                m_ButtonLaunchBehaviour.EnableButton();
            }
        }

        private void DecreasePieceOnBoardCount(BasePieceBehaviour a)
        {
            m_PieceOnBoard--;
            UpdateUI();
        }

        /// <summary>
        /// Animation creator.
        /// </summary>
        private void Appear()
        {
            // Progression intro, run only when the DataManager tutorial flag is set. The banner
            // fades and slides in at 2 s and the bars expand from 2.4 s to 3.05 s. The game label
            // pops out at 2.5 s and back at 4 s, the bars shrink at 4.75 s, and the banner leaves
            // at 5 s.
            if (DataManager.Instance.Data.TutorialDone_Playtest)
            {
                m_TextGame.transform.DOKill();
                m_TextGame.transform.localScale = Vector3.one;
                m_ProgressionCanvasGroup.DOKill();
                m_ProgressionCanvasGroup.alpha = 0;
                m_ProgressionCanvasGroup.transform.DOKill();
                m_ProgressionCanvasGroup.transform.localPosition = m_ProgressionHiddenPlace.localPosition;

                m_ProgressionCanvasGroup.DOFade(1, 0.4f).SetDelay(2);
                m_ProgressionCanvasGroup.transform.DOLocalMove(m_ProgressionPlaceToReach.localPosition, 0.4f)
                    .SetDelay(2);

                m_Bar_1.DOKill();
                m_Bar_2.DOKill();
                m_Bar_1.sizeDelta = new Vector2(0, 15);
                m_Bar_2.sizeDelta = new Vector2(0, 15);

                m_Bar_1.DOSizeDelta(new Vector2(1000, 15), 0.65f).SetDelay(2.4f);
                m_Bar_2.DOSizeDelta(new Vector2(1000, 15), 0.65f).SetDelay(2.4f);

                m_Bar_1.DOSizeDelta(new Vector2(0, 15), 0.25f).SetDelay(4.75f);
                m_Bar_2.DOSizeDelta(new Vector2(0, 15), 0.25f).SetDelay(4.75f);

                m_ProgressionCanvasGroup.DOFade(0, 0.2f).SetDelay(5);
                m_ProgressionCanvasGroup.transform.DOLocalMove(m_ProgressionHiddenPlace.localPosition, 0.2f)
                    .SetDelay(5);

                m_TextGame.transform.DOScale(Vector3.one * 1.2f, 0.4f).SetDelay(2.5f).SetEase(Ease.OutBack);
                m_TextGame.transform.DOScale(Vector3.one * 1f, 0.4f).SetDelay(4).SetEase(Ease.InBack);
            }

            // Base delay is 3.5 s, raised to 6 s on wave 0 when the previous state was piece
            // selection. Every later tween in Appear is timed from this value.
            float delay = 3.5f;
            if (ChessDataManager.Instance.CurrentWave == 0 &&
                GameManager.Instance.PreviousState == State.PIECE_SELECTION)
            {
                delay = 6;
            }

            // The full layout appears once the playtest tutorial is done or past the first wave.
            // Otherwise only the board container slides in, and it still hands focus to the board
            // when it arrives.
            if (ChessDataManager.Instance.TutorialDonePlaytest || ChessDataManager.Instance.CurrentWave != 0)
            {
                ShowPreparationLayout(delay);
            }
            else
            {
                if (!ChessDataManager.Instance.TutorialDonePlaytest)
                {
                    m_ContainerParent.DOLocalMove(m_ContainerVisiblePlace.localPosition, 0.65f)
                        .SetDelay(delay + 0.5f).OnComplete(FocusBoard);
                    AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.6f, 0.8f), null, 0,
                        delay + 0.5f);
                }
            }


            // A zero-duration DOScale with a delay acts as a delayed snap from the zero scale set
            // in PrepareAnimation. The boss panel therefore appears exactly as its slide begins.
            if (ChessDataManager.Instance.TutorialDonePlaytest)
            {
                m_BossInfoContainerParent.DOScale(Vector3.one, 0).SetDelay(delay + 2);
                m_BossInfoContainerParent.DOLocalMove(m_BossInfoContainerVisiblePlace.localPosition, 0.65f)
                    .SetEase(Ease.OutBack)
                    .SetDelay(delay + 2);
                m_BossMaskEffectContainer.SetActive(ChessDataManager.Instance.IsBossLevel);
                AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.9f, 1.1f), null, 0, delay + 2);
            }

            // Elements shared by every path, timed from the delay. With a delay of 3.5 s the
            // container fades in at 4.4 s, the arrow pops at 5.2 s and the counter pops at 5.5 s.
            m_TextChessPieceAvailable.transform.DOScale(Vector3.one, 0.25f).SetDelay(delay + 2).SetEase(Ease.OutBack);
            m_ContainerCanvasGroup.DOFade(1, 0.4f).SetDelay(delay + 0.9f);
            m_Arrow.DOScale(Vector3.one, 0.65f).SetDelay(delay + 1.7f).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// Kills the banner tweens and snaps the banners to their hidden places before tweening
        /// them out. Example with a delay of 3.5 s: the board arrives from 4.0 s, the strategy
        /// banner at 4.5 s, the opponent banner at 5.2 s and the progression panel at 5.5 s.
        /// </summary>
        private void ShowPreparationLayout(float delay)
        {
            m_PrepareYourStrategyContainer.DOKill();
            m_OpponentPlayFirst.DOKill();

            m_PrepareYourStrategyContainer.localPosition = m_PrepareYourStrategyDefaultPlace.localPosition;
            m_OpponentPlayFirst.localPosition = m_OpponentPlayFirstDefaultPlace.localPosition;

            m_PrepareYourStrategyContainer.DOLocalMove(m_PrepareYourStrategyPlaceToReach.localPosition, 0.65f)
                .SetDelay(delay + 1).SetEase(Ease.OutBack);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(1f, 1.3f), null, 0, delay + 1);

            if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryStrain[1])
            {
                m_OpponentPlayFirst.DOLocalMove(m_OpponentPlayFirstPlaceToReach.localPosition, 0.25f)
                    .SetDelay(delay + 1.7f).SetEase(Ease.OutBack);
                AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(1.3f, 1.5f), null, 0, delay + 1.7f);
            }

            ShowProgression(delay + 2f);
            m_ContainerParent.DOLocalMove(m_ContainerVisiblePlace.localPosition, 0.65f)
                .SetDelay(delay + 0.5f).OnComplete(FocusBoard);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.6f, 0.8f), null, 0, delay + 0.5f);
        }

        /// <summary>
        /// Called when the board container's slide completes. It re-enables the navigation layer
        /// and selects the board so that gamepad input starts there.
        /// </summary>
        private void FocusBoard()
        {
            m_NavigationLayer.Interactable = true;
            m_BoardSelectable.Select();
        }

        /// <summary>
        /// The zero-duration DOScale with a delay restores full scale at the moment the slide
        /// starts, because PrepareAnimation shrank the container to zero.
        /// </summary>
        public void ShowProgression(float delay)
        {
            m_ProgressionContainerParent.DOScale(Vector3.one, 0).SetDelay(delay);
            m_ProgressionContainerParent.DOLocalMove(m_ProgressionContainerVisiblePlace.localPosition, 0.65f)
                .SetEase(Ease.OutBack)
                .SetDelay(delay);

            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(1f, 1.2f), null, 0, delay);
        }

        /// <summary>
        /// Returns the canvas to its pre-intro state: tweens are killed, panels sit at their start
        /// places, and the progression panel, boss panel, arrow and counter are scaled to zero. The
        /// container is also made fully transparent.
        /// </summary>
        private void PrepareAnimation()
        {
            m_ProgressionContainerParent.localScale = Vector3.one;
            m_ProgressionContainerParent.DOKill();
            m_ProgressionContainerParent.localScale = Vector3.zero;

            m_BossInfoContainerParent.DOKill();
            m_BossInfoContainerParent.localScale = Vector3.zero;

            m_ContainerParent.DOKill();

            m_ContainerParent.localPosition = m_ContainerStartingPlace.localPosition;
            m_ProgressionContainerParent.localPosition = m_ProgressionContainerStartingPlace.localPosition;
            m_BossInfoContainerParent.transform.localPosition = m_BossInfoContainerStartingPlace.localPosition;
            m_ContainerCanvasGroup.interactable = true;

            m_Arrow.localScale = Vector3.zero;
            m_TextChessPieceAvailable.transform.localScale = Vector3.zero;
            m_ContainerCanvasGroup.DOKill();
            m_ContainerCanvasGroup.alpha = 0;

            m_OpponentPlayFirst.DOKill();
            m_PrepareYourStrategyContainer.localPosition = m_PrepareYourStrategyDefaultPlace.localPosition;
            m_OpponentPlayFirst.localPosition = m_OpponentPlayFirstDefaultPlace.localPosition;

            // Turns off navigation and clears the selection, so no gamepad input reaches the
            // panels until FocusBoard runs at the end of the board slide.
            m_NavigationLayer.Interactable = false;
            EventSystem.current.SetSelectedGameObject(null);
            GamePadSelectionManager.Instance.UnFocus();
        }

        /// <summary>
        /// Reverses the layout. The opponent banner and the side panels leave at once, and the
        /// strategy banner and board container follow after 0.25 s, so all tweens end by 0.5 s.
        /// </summary>
        private void Hide()
        {
            m_PrepareYourStrategyContainer.DOKill();
            m_ContainerCanvasGroup.interactable = false;
            m_NavigationLayer.Interactable = false;
            m_OpponentPlayFirst.DOKill();
            m_OpponentPlayFirst.DOLocalMove(m_OpponentPlayFirstDefaultPlace.localPosition, 0.25f);
            m_PrepareYourStrategyContainer.DOLocalMove(m_PrepareYourStrategyDefaultPlace.localPosition, 0.25f)
                .SetDelay(0.25f);

            m_ProgressionContainerParent.DOKill();
            m_ProgressionContainerParent.DOLocalMove(m_ProgressionContainerStartingPlace.localPosition, 0.25f)
                .SetEase(Ease.InBack);

            m_BossInfoContainerParent.DOKill();
            m_BossInfoContainerParent.DOLocalMove(m_BossInfoContainerStartingPlace.localPosition, 0.25f)
                .SetEase(Ease.InBack);

            m_ContainerParent.DOKill();
            m_ContainerParent.DOLocalMove(m_ContainerStartingPlace.localPosition, 0.25f).SetEase(Ease.InBack)
                .SetDelay(0.25f);
        }

        /// <summary>
        /// Guarded by m_Ready, so only the first call after each enable plays the feedback and
        /// leaves the phase.
        /// </summary>
        public void Ready()
        {
            if (!m_Ready)
                return;

            m_PS_GO.Play();
            AudioManager.Play(AudioEvents.BigButton, false, Random.Range(0.9f, 1.1f));
            m_Ready = false;
            Hide();
            // The 0.65 s wait outlasts Hide's longest tween, which ends at 0.5 s, so the panels
            // are off screen before GameManager.InGame runs.
            StartCoroutine(CO_InGame(0.65f));
        }

        /// <summary>
        /// Here a little delay to see the anim OFF.
        /// </summary>
        IEnumerator CO_InGame(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.InGame();
        }
    }
}
