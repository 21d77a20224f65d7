/*
 * Runs a UI screen where a row of wheel slots spins and then stops to reveal chess piece types as
 * a reward. OnEnable either restores the piece list from save data, when the run state is
 * WHEEL_GAME, or generates a new list and saves it. It then plays the entry animation. Apparition
 * tweens the panel in, starts the slots spinning and enables the stop button after a delay.
 * StopWheels fills in any missing pieces, stops each slot on its piece and passes the list to the
 * reward behaviour. Close moves the run to the shop and saves. OnEnable and Apparition read the
 * slot count that Initialize sets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class CanvasChessPieceWheel : MonoBehaviour
    {

        // ==========================================================================
        // PUBLIC METHODS

        void Start()
        {
            // OnDestroy removes this subscription.
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += TryToTranslate;
        }

        void OnDestroy()
        {
            // Unity's implicit bool check is false for a destroyed manager, so teardown order does
            // not throw here.
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= TryToTranslate;
            }
        }

        void TryToTranslate()
        {
            // Inactive screens skip the update. OnEnable calls Translation again anyway, so they
            // show the new language when reopened.
            if (!transform.gameObject.activeSelf) return;

            Translation();
        }

        public void Initialize(int wheelAvailable)
        {
            m_WheelAvailable = wheelAvailable;

            // Every slot is switched off first, then the first m_WheelAvailable are switched back
            // on. For example, 3 of 5 leaves slots 0–2 visible and 3–4 hidden.
            for (int i = 0; i < m_Wheels.Length; i++)
            {
                m_Wheels[i].gameObject.SetActive(false);

                if (i < m_WheelAvailable)
                    m_Wheels[i].gameObject.SetActive(true);
            }
        }

        private void OnEnable()
        {
            // Presses are ignored until CO_CanStopWheel sets this three seconds into Apparition.
            m_CanStopWheel = false;
            m_BulbManager.StopSequence();
            m_BulbManager.StartSequence();
            m_ChessPieceRewardWheelBehaviour.gameObject.SetActive(false);

            // When resuming a saved run that was on this screen, the stored ids are used, so the
            // same pieces reappear after a reload.
            if (DataManager.Instance.Data.CurrentRunState == State.WHEEL_GAME)
            {
                // Display by loading from save data
                m_Pieces = new List<PieceType>();
                foreach (int pieceId in DataManager.Instance.Data.PieceWheel)
                {
                    m_Pieces.Add((PieceType)pieceId);
                }
            }
            else
            {
                // Generate pieces if fresh seed
                m_Pieces = SingletonMonoBehaviour<PieceManager>.Instance.GetPieceWheel(m_WheelAvailable).ToList();
                int i = 0;
                // Save pieces for reload save
                DataManager.Instance.Data.PieceWheel = new int[m_Pieces.Count];
                foreach (PieceType piece in m_Pieces)
                {
                    DataManager.Instance.Data.PieceWheel[i] = (int)piece;
                    i++;
                }
            }

            Apparition();

            m_GroupSkip.DOKill();
            m_GroupSkip.alpha = 0;
            // Translation runs by name 0.1 s after enabling.
            Invoke("Translation", 0.1f);
        }

        void Translation()
        {
            JSONNode currentTranslation = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            m_TextHeader.text = (string)currentTranslation["piece-wheel"]["title"];
            m_TextStop.text = (string)currentTranslation["piece-wheel"]["stop"];
            m_TXT_Hide.text = (string)currentTranslation["hide"]["hide"];
            m_TXT_Skip.text = (string)currentTranslation["piece-wheel"]["skip"];
        }

        private void Update()
        {
            // PingPong returns 0 to 2·max, and subtracting max gives −max to +max degrees. With
            // the default 0.5, the tilt sweeps between −0.5° and +0.5°, taking 4 s each way
            // because time is divided by 4.
            Quaternion rotateTarget = Quaternion.Euler(0f, 0f, Mathf.PingPong((Time.time) / 4f, m_MaxRotation * 2f) - m_MaxRotation);
            // Slerping at deltaTime·20 eases toward the target instead of snapping, which also
            // smooths out the shake applied in StopWheels.
            m_RotativeTransform.localRotation = Quaternion.Slerp(m_RotativeTransform.localRotation, rotateTarget, Time.deltaTime * 20f);
        }

        public void Apparition()
        {
            m_EyeIcon.DOKill();
            m_BulbGroup.DOKill();
            m_BulbGroup.alpha = 0f;
            m_EyeIcon.transform.localScale = Vector3.zero;
            m_RotativeTransform.DOKill();
            m_RotativeTransform.localScale = Vector3.one;
            m_Header.localPosition = m_HeaderStartPosition.localPosition;
            m_Button.localScale = Vector3.zero;
            // Width starts at 0 so the tween below can grow it to 800 after a 0.7 s delay.
            m_Container.sizeDelta = new Vector2(0, 600);
            m_Group.DOKill();
            // A zero-duration fade snaps the image to transparent before the delayed fade-in.
            m_Group.DOFade(0, 0f);
            m_Group.DOFade(1, .5f).SetDelay(1f);
            m_Header.DOLocalMove(m_HeaderPlaceToReach.localPosition, .65f).SetEase(Ease.OutBack);
            m_Container.DOSizeDelta(new Vector2(800, 600f), .65f).SetEase(Ease.OutBack).SetDelay(0.7f);
            m_BulbGroup.alpha = 0f;
            m_BulbGroup.DOFade(1, .5f).SetDelay(1f);

            // This is a stagger offset. Slot 0 pops in at 1.75 s, slot 1 at 2.0 s and slot 2 at
            // 2.25 s, each with a sound at a random pitch of 0.8–1.2.
            float pitch = 0f;
            for (int i = 0; i < m_Wheels.Length; i++)
            {
                if (i >= m_WheelAvailable) break;

                WheelSlotBehaviour slot = m_Wheels[i];
                slot.transform.localScale = Vector3.zero;
                slot.transform.DOScale(Vector3.one, 0.25f).SetDelay(1.75f + pitch).SetEase(Ease.OutBack);
                AudioManager.Play(AudioEvents.UI_WheelAppear, false, Random.Range(0.8f, 1.2f), delay: 1.75f + pitch);
                pitch += 0.25f;
            }
            // The timeline is: spinning starts at 2.5 s, stopping is allowed at 3 s, and the stop
            // button finishes scaling in shortly after 3 s.
            StartCoroutine(CO_LaunchWheels(2.5f));
            StartCoroutine(CO_CanStopWheel(3f));
            m_Button.DOScale(Vector3.one, .25f).SetDelay(3).SetEase(Ease.OutBack);
        }

        IEnumerator CO_CanStopWheel(float offset)
        {
            yield return new WaitForSeconds(offset);
            m_CanStopWheel = true;
        }

        IEnumerator CO_LaunchWheels(float offset)
        {
            yield return new WaitForSeconds(offset);
            float pitch = 0f;
            for (int i = 0; i < m_Wheels.Length; i++)
            {
                WheelSlotBehaviour slot = m_Wheels[i];
                // The loop ends at the first slot beyond the available count, so hidden slots
                // never spin.
                if (i >= m_WheelAvailable) break;

                slot.TurnAnimation(pitch);
                pitch += 0.25f;
            }
        }

        public void StopWheels()
        {
            // The flag is cleared below, so a second press before the next OnEnable does nothing.
            if (!m_CanStopWheel) return;

            m_PS_Effect.Play();
            m_BulbManager.LightOnAll();
            AudioManager.Play(AudioEvents.BigButton, false, UnityEngine.Random.Range(0.9f, 1.1f));
            m_RotativeTransform.DOShakePosition(0.4f, 10f, 100, 90, false, true);
            m_CanStopWheel = false;

            int i = 0;
            // If the restored or generated list is shorter than the visible slot count, it is
            // padded with random ids. The id range is capped at 5 instead of 6 when the NO_QUEEN
            // strain is active. The padded list is then saved again.
            if (m_Pieces.Count < m_WheelAvailable)
            {
                while (m_Pieces.Count < m_WheelAvailable)
                {
                    int maxPieceCount = 6;
                    if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.NO_QUEEN])
                    {
                        maxPieceCount = 5;
                    }
                    m_Pieces.Add((PieceType)SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("STOP_WHEEL_EFFECT", 0, maxPieceCount));
                }
                DataManager.Instance.Data.PieceWheel = new int[m_Pieces.Count];
                foreach (PieceType piece in m_Pieces)
                {
                    DataManager.Instance.Data.PieceWheel[i] = (int)piece;
                    i++;
                }
            }

            // The counter is reused as the slot index. Slot i stops 0.25·i s later with sound
            // pitch 0.8 + i/10, so slot 2 stops at 0.5 s with pitch 1.0.
            i = 0;
            foreach (WheelSlotBehaviour slot in m_Wheels)
            {
                if (i >= m_WheelAvailable) break;

                AudioManager.Play(AudioEvents.WheelShowPiece, false, 0.8f + (float)i / 10, delay: 0.25f * i);
                slot.StopWheel(m_Pieces[i], 0.25f * i);
                i++;
            }

            // The whole piece list is passed, not only the entries shown on visible slots.
            m_ChessPieceRewardWheelBehaviour.Initialize(m_Pieces.ToArray());
            // The reward appears 0.5 s after the stop, while the slots are still settling.
            Invoke(nameof(EnableReward), 0.5f);
        }

        private void EnableReward()
        {
            m_ChessPieceRewardWheelBehaviour.gameObject.SetActive(true);
            m_EyeIcon.DOKill();
            m_EyeIcon.localScale = Vector3.zero;
            // The eye icon scales in 1 s after the reward appears, and the skip group fades to 0.8
            // alpha after 2 s.
            m_EyeIcon.DOScale(Vector3.one, 1f).SetDelay(1).SetEase(Ease.OutBack);
            m_GroupSkip.DOFade(0.8f, 1f).SetDelay(2);
        }

        public void Close()
        {
            // The state is set before saving so the saved progress no longer sends OnEnable down
            // the WHEEL_GAME restore path.
            DataManager.Instance.Data.CurrentRunState = State.SHOP;
            SingletonMonoBehaviour<SaveManager>.Instance.SaveProgressionShop();
            SingletonMonoBehaviour<GameManager>.Instance.Shop();
        }

        public void HideEye()
        {
            m_EyeIcon.DOKill();
            m_EyeIcon.transform.DOScale(Vector3.zero, .2f).SetEase(Ease.InBack);
        }


        public void HighlightSkipButton()
        {
            m_ButtonSkip.DOKill();
            m_ButtonSkip.DOScale(Vector3.one * 1.2f, 0.4f);
        }
        public void UnHighlightSkipButton()
        {
            m_ButtonSkip.DOKill();
            m_ButtonSkip.DOScale(Vector3.one, 0.4f);
        }

        public void HideUIForVisibility()
        {
            // Disabling only the Canvas hides the UI without deactivating the object, so OnEnable
            // does not rerun and the pieces are not regenerated.
            m_Canvas.enabled = false;
        }

        public void ShowUIForVisibility()
        {
            m_Canvas.enabled = true;
        }

        // ==========================================================================
        // VARIABLES

        [Header("REFERENCES")]
        [SerializeField]
        private Canvas m_Canvas;
        [SerializeField]
        private Transform m_EyeIcon;
        [SerializeField]
        private Transform m_RotativeTransform;
        [SerializeField]
        private Image m_Group;
        [SerializeField]
        private CanvasGroup m_GroupSkip;
        [SerializeField]
        private ChessPieceRewardWheelBehaviour m_ChessPieceRewardWheelBehaviour;

        [Header("SETTINGS")]
        [SerializeField]
        private float m_MaxRotation = 0.5f;

        [Header("> Header")]
        [SerializeField]
        private Transform m_Header;
        [SerializeField]
        private Transform m_HeaderPlaceToReach;
        [SerializeField]
        private Transform m_HeaderStartPosition;
        [SerializeField]
        private TMP_Text m_TextHeader;

        [Header("> Container")]
        [SerializeField]
        private RectTransform m_Container;

        [Header("> Wheels")]
        [SerializeField]
        private WheelSlotBehaviour[] m_Wheels;

        [Header("> Button")]
        [SerializeField]
        private Transform m_Button;
        [SerializeField]
        private Transform m_ButtonSkip;
        [SerializeField]
        private TMP_Text m_TextStop;
        [SerializeField]
        private TMP_Text m_TXT_Hide;
        [SerializeField]
        private TMP_Text m_TXT_Skip;

        [SerializeField]
        private LightBulbManager m_BulbManager;
        [SerializeField]
        private CanvasGroup m_BulbGroup;
        [SerializeField]
        private ParticleSystem m_PS_Effect;


        /// <summary>
        /// One piece per visible slot once StopWheels has padded it; the order matches m_Wheels.
        /// </summary>
        private List<PieceType> m_Pieces;
        /// <summary>
        /// Set to false on enable and true after the entry delay. It gates StopWheels so the wheels
        /// stop only once.
        /// </summary>
        private bool m_CanStopWheel = true;
        /// <summary>
        /// Stays −1 until Initialize runs. OnEnable passes it to GetPieceWheel, and the slot loops
        /// compare against it.
        /// </summary>
        private int m_WheelAvailable = -1;
    }
}
