/*
 * Shows a choice of chess pieces as a reward. Initialize rebuilds one choice object per given
 * piece type, wires controller navigation among them and the stock and skip buttons, and selects
 * one. OnEnable fades in the background, plays each choice's appear animation and pops the header.
 * Take marks the wheel used, hides the eye on the parent CanvasChessPieceWheel at once and closes
 * it half a second later; that parent is looked up in Start.
 */
using Sytavio.Core;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
  public class ChessPieceRewardWheelBehaviour : MonoBehaviour
  {
    [SerializeField] private ChoiceBehaviourChessPiece m_ChoiceBehaviourChessPiece = null;
    [SerializeField] private Transform m_Parent = null;
    [SerializeField] private Image m_Background = null;
    [SerializeField] private bool m_Used = false;
    public bool Used { get => m_Used; set => m_Used = value; }

    [SerializeField] private TMP_Text m_Header = null;
    [SerializeField] private NavigationLayer m_NavigationLayer;
    [SerializeField] private Selectable stock;
    [SerializeField] private Selectable skip;

    private CanvasChessPieceWheel m_CanvasChessPieceWheel = null;
    private int m_AllowedChoice = 0;

    private void Start()
    {
      m_CanvasChessPieceWheel = GetComponentInParent<CanvasChessPieceWheel>();
      SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += TryToTranslate;

      m_NavigationLayer.OnLayerSelected += OnLayerSelected;
    }

    private void OnDestroy()
    {
      if (SingletonMonoBehaviour<LocalizationManager>.Instance)
        SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= TryToTranslate;

      m_NavigationLayer.OnLayerSelected -= OnLayerSelected;
    }
    private void TryToTranslate()
    {
      if (!this.transform.gameObject.activeSelf) return;
      Translate();
    }

    public void Initialize(PieceType[] pieceTypes)
    {
      Used = false;
      m_AllowedChoice = pieceTypes.Length;

      // Old choices are destroyed back to front; Unity's Destroy takes effect at the end of the
      // frame.
      for (int i = m_Parent.childCount - 1; i >= 0; i--)
      {
        Destroy(m_Parent.GetChild(i).gameObject);
      }


      List<Selectable> selectables = new List<Selectable>();
      for (int i = 0; i < pieceTypes.Length; i++)
      {
        ChoiceBehaviourChessPiece choice = Instantiate(m_ChoiceBehaviourChessPiece, m_Parent);
        selectables.Add(choice.GetComponentInChildren<Selectable>());
        
        choice.Initialize(pieceTypes[i], this);
      }

      // The choices are chained horizontally, each is linked to skip, and only the first is also
      // linked to stock.
      NavigationHelper.SetDirectionalNavigation(selectables, EDirection.Right);
      foreach (Selectable selectable in selectables)
      {
        NavigationHelper.SetNavigation(selectable, null, skip, null);
      }

      Selectable first = selectables.FirstOrDefault();
      if (first != null)
        NavigationHelper.SetNavigation(first, null, null, stock);

      // The middle choice is preselected (3 choices give index 1, 4 give index 2); with no
      // choices, focus goes to skip.
      if (selectables.Count > 0)
        selectables[selectables.Count / 2].Select();
      else
        skip.Select();
    }

    private void OnEnable()
    {
      // The alpha is reset before fading to 0.85 over 0.25 s; the header then pops in after 1 s.
      m_Background.DOFade(0, 0);
      m_Background.DOFade(0.85f, 0.25f);

      for (int i = 0; i < m_Parent.childCount; i++)
      {
        m_Parent.GetChild(i).GetComponent<ChoiceBehaviourChessPiece>().Appear(0.25f);
      }
      Translate();
      m_Header.transform.DOKill();
      m_Header.transform.localScale = Vector3.zero;
      m_Header.transform.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutCubic).SetDelay(1f);
    }
    private void Translate()
    {
      m_Header.text = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["gachapon"]["choose_piece"];
    }

    public void Take()
    {
      Used = true;
      Invoke(nameof(Close), 0.5f);
      m_CanvasChessPieceWheel.HideEye();
    }
    private void Close()
    {
      m_CanvasChessPieceWheel.Close();
    }

    /// <summary>
    /// Runs when the navigation layer is selected and expects at least one choice child under
    /// m_Parent.
    /// </summary>
    private void SelectFirstPiece()
    {
      m_Parent.GetChild(0).GetComponent<ChoiceBehaviourChessPiece>().SetSelectedNavigation();
    }

    private void OnLayerSelected()
    {
      SelectFirstPiece();
    }
  }
}
