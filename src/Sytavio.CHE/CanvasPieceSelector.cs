/*
 * Runs the opening slot-machine screen that picks the run's starting pieces. Enabling it resets
 * every element and plays a fixed DOTween timeline that brings in the header, container, wheels
 * and stop button. Two coroutines then spin the wheels, fetch the pieces to land on, and unlock
 * the stop button. StopWheels lands each wheel on its piece, saves the new run's starting data and
 * calls board placement three seconds later. With TemporaryBonus[0] set, the first wheel can be
 * stepped by HitIncrease/HitDecrease until stop, and its type replaces the first drawn piece; with
 * the DIFFICULT_START strain active, only the first two wheels are shown and used.
 */
using Sytavio.Core;
using DG.Tweening;
using Febucci.UI;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
  public class CanvasPieceSelector : MonoBehaviour
  {
    [Header("SETTINGS")]
    [SerializeField] private float m_PunchPower = 10f;

    [Header("REFERENCES")]
    [SerializeField] private Transform m_ContainerParent = null;
    [SerializeField] private Transform m_GlobalContainer = null;
    [SerializeField] private Transform m_RotativeTransform = null;

    [Header("> Header")]
    [SerializeField] private Transform m_Header = null;
    [SerializeField] private Transform m_HeaderPlaceToReach = null;
    [SerializeField] private Transform m_HeaderStartPosition = null;
    [SerializeField] private TMP_Text m_TextHeader = null;

    [Header("> Container")]
    [SerializeField] private RectTransform m_Container = null;
    [SerializeField] private CanvasGroup m_Group;

    [Header("> Wheels")]
    [SerializeField] private WheelSlotBehaviour[] m_Wheels = null;
    [SerializeField] private Image m_WheelBackgroundImage = null;

    [Header("> Button")]
    [SerializeField] private Transform m_Button = null;
    [SerializeField] private TMP_Text m_TextStop = null;
    [SerializeField] private RewiredSelectable m_Selectable = null;

    /// <summary>
    /// Targets for the short recoil move of m_GlobalContainer: it goes to a shoot point and then
    /// back to m_DefaultPosition.
    /// </summary>
    [SerializeField] private Transform m_ShootLeft = null;
    [SerializeField] private Transform m_ShootRight = null;
    [SerializeField] private Transform m_DefaultPosition = null;

    [SerializeField] private Transform m_HitButton_Left = null;
    [SerializeField] private TMP_Text m_TextButton_Left = null;
    [SerializeField] private Transform m_HitButton_Right = null;
    [SerializeField] private TMP_Text m_TextButton_Right = null;
    [Header("LIGHT BULBS")]
    [SerializeField] private LightBulbManager m_BulbManager = null;
    [Header("HIT")]
    [SerializeField] private ParticleSystem m_PS_Hit_Down = null;
    [SerializeField] private ParticleSystem m_PS_Hit_Up = null;

    /// <summary>
    /// True from wheel launch to stop, and only when TemporaryBonus[0] is set; it gates the hit
    /// buttons.
    /// </summary>
    private bool m_CanUseButtons = false;
    /// <summary>
    /// Null until CO_LaunchWheels fills it, and StopWheels does nothing while it is null or empty.
    /// </summary>
    private PieceType[] m_Pieces = null;

    /// <summary>
    /// Opened by CO_CanStopWheel and closed again by StopWheels, so each enable allows one stop.
    /// </summary>
    private bool m_CanStopWheel = false;

    private void Start()
    {
      SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += TryToTranslate;
    }
    /// <summary>
    /// Unity's bool check on the singleton skips the unsubscribe when the manager is already gone
    /// or destroyed.
    /// </summary>
    private void OnDestroy()
    {
      if (SingletonMonoBehaviour<LocalizationManager>.Instance)
        SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= TryToTranslate;
    }
    private void TryToTranslate()
    {
      // An inactive screen skips this, and OnEnable translates again when it is next shown.
      if (!this.transform.gameObject.activeSelf) return;
      Translation();
    }

    private void OnEnable()
    {
      // Both gates are shut here, so stop and hit input stay blocked until the coroutines started
      // by Apparition reopen them.
      m_CanUseButtons = false;
      m_CanStopWheel = false;
      m_Selectable.Select();
      Apparition();
      Invoke(nameof(Translation), 0.1f);

      // Stopping before starting restarts the bulb sequence on every enable.
      m_BulbManager.StopSequence();
      m_BulbManager.StartSequence();
    }
    private void Translation()
    {
      JSONNode traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
      m_TextHeader.text = traduction["piece-wheel"]["title"];
      m_TextStop.text = traduction["piece-wheel"]["stop"];
      // The arrow labels are fixed and not read from the translation data.
      m_TextButton_Left.text = " >";
      m_TextButton_Right.text = "< ";
    }

    public void Apparition()
    {
      // StopWheels shrinks this transform to zero, so its tweens are killed and its scale restored
      // here or a re-shown screen would stay hidden.
      m_RotativeTransform.DOKill();
      m_RotativeTransform.localScale = Vector3.one;

      // Timeline from here: header slides in over 0 to 0.65 s, container widens from 0 to 800 over
      // 0.7 to 1.35 s, group and background fade in from 1.35 s, wheels pop at 1.75, 2.0 and 2.25
      // s, spin starts at 2.5 s, stop button appears at 3 s (4.5 s with the bonus).
      m_Button.localScale = Vector3.zero;
      m_Header.localPosition = m_HeaderStartPosition.localPosition;
      m_Container.sizeDelta = new Vector2(0, 600);
      m_Group.alpha = 0;
      // A zero-length fade sets the alpha to 0 at once.
      m_WheelBackgroundImage.DOFade(0, 0);

      m_Header.DOLocalMove(m_HeaderPlaceToReach.localPosition, 0.65f).SetEase(Ease.OutCubic);
      AudioManager.Play(AudioEvents.Swoosh, false,
        Random.Range(0.8f, 1.1f));
      m_Container.DOSizeDelta(new Vector2(800, 600), 0.65f).SetEase(Ease.OutCubic).SetDelay(0.7f);
      AudioManager.Play(AudioEvents.Swoosh, false,
        Random.Range(0.6f, 0.8f), delay: 0.7f);

      m_Group.DOFade(1, 0.3f).SetDelay(1.35f);
      m_WheelBackgroundImage.DOFade(1, 0.5f).SetDelay(1.35f);

      float wheelDelay = 0;

      int wheelCount = 3;
      // CO_LaunchWheels and StopWheels repeat this wheel-count check, and all three must agree
      // because m_Pieces is indexed per wheel.
      if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryStrain[(int)Strain.DIFFICULT_START])
      {
        wheelCount = 2;
        m_Wheels[2].gameObject.SetActive(false);
      }
      else
      {
        m_Wheels[2].gameObject.SetActive(true);
      }

      // With the bonus, the hit buttons scale in at 3 s, once the wheels spin and hit input is
      // open; without it they stay at zero scale.
      if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryBonus[0])
      {
        m_HitButton_Left.DOKill();
        m_HitButton_Right.DOKill();

        m_HitButton_Left.DOScale(Vector3.one, 0.25f).SetDelay(3f);
        m_HitButton_Right.DOScale(Vector3.one, 0.25f).SetDelay(3f);
      }
      else
      {
        m_HitButton_Left.localScale = Vector3.zero;
        m_HitButton_Right.localScale = Vector3.zero;
      }

      for (int i = 0; i < wheelCount; i++)
      {
        WheelSlotBehaviour wheel = m_Wheels[i];
        wheel.transform.localScale = Vector3.zero;
        wheel.transform.DOScale(Vector3.one, 0.25f).SetDelay(1.75f + wheelDelay).SetEase(Ease.OutCubic);
        AudioManager.Play(AudioEvents.UI_WheelAppear, false,
          Random.Range(0.8f, 1.2f),
          delay: 1.75f + wheelDelay);

        // Only the first wheel gets true, and only under the bonus; that is the wheel the hit
        // buttons step.
        if (i == 0 && SingletonMonoBehaviour<StrainManager>.Instance.TemporaryBonus[0])
          wheel.Initialize(true);
        else
          wheel.Initialize(false);

        wheelDelay += 0.25f;
      }

      // With the bonus, stop unlocks 1.5 s after the hit buttons appear (4.5 s against 3 s).
      float buttonDelay = 3f;
      if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryBonus[0])
        buttonDelay = 4.5f;

      // Stop becomes usable at the same moment the button starts to scale in, because both use
      // buttonDelay.
      StartCoroutine(CO_LaunchWheels(2.5f));
      StartCoroutine(CO_CanStopWheel(buttonDelay));

      m_Button.DOScale(Vector3.one, 0.25f).SetDelay(buttonDelay).SetEase(Ease.OutCubic);
    }
    private IEnumerator CO_CanStopWheel(float offset)
    {
      yield return new WaitForSeconds(offset);
      m_CanStopWheel = true;
    }
    /// <summary>
    /// Waits offset seconds, spins each wheel with a 0.25 s stagger, opens hit input under the
    /// bonus, then asks PieceManager for one piece per wheel. m_Pieces is set only here, after the
    /// spin starts.
    /// </summary>
    private IEnumerator CO_LaunchWheels(float offset)
    {
      yield return new WaitForSeconds(offset);
      float delay = 0.0f;

      int wheelCount = 3;
      if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryBonus[0]) m_CanUseButtons = true;
      if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryStrain[(int)Strain.DIFFICULT_START])
        wheelCount = 2;

      for (int i = 0; i < wheelCount; i++)
      {
        m_Wheels[i].TurnAnimation(delay);
        delay += 0.25f;
      }

      // StopWheels reads one entry per wheel, so this array is expected to hold at least
      // wheelCount entries.
      m_Pieces = SingletonMonoBehaviour<PieceManager>.Instance.GetPieces(wheelCount);

      // BOOST GAME BUILD BEHIND
      if (DataManager.Instance.Data.TutorialDone_Playtest)
        GiveRandomFocusBoost();
      else
        GiveTutorialBoost();
    }
    /// <summary>
    /// Used before the playtest tutorial is done: it raises the pawn, king and promotion focuses by
    /// 0.4 each instead of giving a random boost.
    /// </summary>
    private void GiveTutorialBoost()
    {
      SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.PAWN, 0.4f);
      SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.KING, 0.4f);
      SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.PROMOTION, 0.4f);
    }
    private void GiveRandomFocusBoost()
    {
      SingletonMonoBehaviour<BuildBalanceManager>.Instance.GiveRandomBoost();
    }

    /// <summary>
    /// One-shot: both guards must pass, and m_CanStopWheel is cleared so later presses return early
    /// until the next Apparition.
    /// </summary>
    public void StopWheels()
    {
      if (!m_CanStopWheel) return;
      if (m_Pieces == null || m_Pieces.Length == 0) return;

      m_HitButton_Left.DOKill();
      m_HitButton_Right.DOKill();
      m_HitButton_Left.DOScale(Vector3.zero, 0.25f);
      m_HitButton_Right.DOScale(Vector3.zero, 0.25f);

      m_PS_Hit_Down.Play();
      m_PS_Hit_Up.Play();

      // Hit input is closed before the wheel types are read below, so the first wheel's type can
      // no longer change.
      m_CanUseButtons = false;
      AudioManager.Play(AudioEvents.BigButton, false,
        Random.Range(0.9f, 1.1f));

      m_RotativeTransform.DOShakePosition(0.4f, 10f, 100, 90, false, true);
      m_CanStopWheel = false;

      int pieceIndex = 0;
      int wheelCount = 3;
      if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryStrain[(int)Strain.DIFFICULT_START])
        wheelCount = 2;

      for (int i = 0; i < wheelCount; i++)
      {
        WheelSlotBehaviour wheel = m_Wheels[i];
        // The player-chosen type of the first wheel overwrites the drawn piece in both m_Pieces
        // and PieceManager.Pieces[0], so the saved first piece matches what the wheel shows.
        if (i == 0 && SingletonMonoBehaviour<StrainManager>.Instance.TemporaryBonus[0])
        {
          m_Pieces[pieceIndex] = wheel.Type;
          SingletonMonoBehaviour<PieceManager>.Instance.Pieces[0] = wheel.Type;
        }
        // Stops are staggered 0.25 s per wheel, and the pitch rises by pieceIndex / 10f (float
        // division): 0.8, 0.9, 1.0.
        wheel.StopWheel(m_Pieces[pieceIndex], 0.25f * pieceIndex);
        AudioManager.Play(AudioEvents.WheelShowPiece, false,
          0.8f + (pieceIndex / 10f),
          delay: 0.25f * pieceIndex);
        pieceIndex++;
      }

      // The wheels shrink away from 2 s, with the swoosh at 2.3 s, just before the 3 s board
      // placement.
      m_RotativeTransform.DOScale(Vector3.zero, 0.65f).SetEase(Ease.InOutBack).SetDelay(2f);
      AudioManager.Play(AudioEvents.Swoosh, false,
        Random.Range(0.5f, 0.8f),
        delay: 2.3f);

      // Invoke by string name: renaming BoardPlacement leaves this call without a target and gives
      // no compile error.
      Invoke("BoardPlacement", 3);
      // Run data is saved at once, before board placement runs 3 s later.
      PrepareGameData();

      m_BulbManager.LightOnAll();
    }
    /// <summary>
    /// The order matters: the old run is erased, the new first pieces are registered, and strains
    /// are set up before ActivatedStrain is read for LOCKS.
    /// </summary>
    private void PrepareGameData()
    {
      SingletonMonoBehaviour<SaveManager>.Instance.EraseRunData();
      SingletonMonoBehaviour<SaveManager>.Instance.RegisterFirstPiece(m_Pieces);
      SingletonMonoBehaviour<StrainManager>.Instance.SetUpStrains();

      // NEW TUTORIAL //
      if (DataManager.Instance.Data.TutorialDone_Playtest)
        DataManager.Instance.Data.SecondShopDone = true;

      // Without the LOCKS strain, all three lock counters are zeroed; with it, SaveManager adds
      // the locks.
      if (!SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.LOCKS])
      {
        DataManager.Instance.Data.StrainLock_1 = 0;
        DataManager.Instance.Data.StrainLock_2 = 0;
        DataManager.Instance.Data.StrainLock_3 = 0;
      }
      else
      {
        SingletonMonoBehaviour<SaveManager>.Instance.AddLocks();
      }
    }
    private void BoardPlacement()
    {
      SingletonMonoBehaviour<GameManager>.Instance.BoardPlacement();
    }

    /// <summary>
    /// Steps the first wheel forward, then recoils the container toward m_ShootLeft for 0.1 s and
    /// back, with an up-left punch. DOKill keeps fast presses from stacking moves.
    /// </summary>
    public void HitIncrease()
    {
      if (!m_CanUseButtons) return;

      m_PS_Hit_Down.Play();
      m_Wheels[0].IncreaseIndex();

      m_GlobalContainer.DOKill();
      m_GlobalContainer.DOLocalMove(m_ShootLeft.localPosition, 0.1f);
      m_GlobalContainer.DOLocalMove(m_DefaultPosition.localPosition, 0.1f).SetDelay(0.1f);
      m_ContainerParent.DOPunchPosition(new Vector3(-1, 1, 1) * m_PunchPower, 0.2f);
    }
    /// <summary>
    /// Mirrors HitIncrease: it steps the first wheel back, recoils toward m_ShootRight and punches
    /// up-right.
    /// </summary>
    public void HitDecrease()
    {
      if (!m_CanUseButtons) return;

      m_PS_Hit_Up.Play();
      m_Wheels[0].DecreaseIndex();

      m_GlobalContainer.DOKill();
      m_GlobalContainer.DOLocalMove(m_ShootRight.localPosition, 0.1f);
      m_GlobalContainer.DOLocalMove(m_DefaultPosition.localPosition, 0.1f).SetDelay(0.1f);
      m_ContainerParent.DOPunchPosition(new Vector3(1, 1, 1) * m_PunchPower, 0.2f);
    }
  }
}
