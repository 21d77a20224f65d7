/*
 * Unlocks a gambit on the title screen when the player drags a title piece away from its rest
 * position and holds it there until a fill image is full. Start removes the object in demo mode,
 * or after 0.2 seconds if the gambit is already unlocked. Otherwise it hooks the title piece's
 * drag events and shows the visual only once the playtest tutorial is done. Update then grows or
 * drains the fill every frame.
 */
using DG.Tweening;
using System.Collections;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class OldIdol_UnlockGambit : MonoBehaviour
    {
        [SerializeField]
        protected string m_GambitId = "";

        [SerializeField]
        private GameObject m_GambitVisual;

        [SerializeField]
        private Image m_FilledAmount;

        [SerializeField]
        private Transform m_Piece;

        [SerializeField]
        private MainTitlePieceBehaviour m_TitlePiece;

        [SerializeField]
        private CanvasGroup m_Group;

        /// <summary>
        /// Set and cleared by the title piece's start and release drag events; Update does nothing
        /// while it is false.
        /// </summary>
        [SerializeField]
        private bool m_IsDragging;

        /// <summary>
        /// Marks that CO_Initialize passed its checks, so OnEnable refreshes the visual only after
        /// that delayed setup has run.
        /// </summary>
        [SerializeField]
        private bool m_Initialize;

        private void Start()
        {
            StartCoroutine(CO_Initialize());
        }

        private IEnumerator CO_Initialize()
        {
            if (GameManager.Instance.Demo)
            {
                Destroy(this.gameObject);
                yield break;
            }
            yield return new WaitForSeconds(0.2f);
            if (GambitUnlockManager.Instance.IsUnlocked(m_GambitId))
            {
                Destroy(this.gameObject);
                yield break;
            }
            m_Initialize = true;
            m_TitlePiece.OnReleaseDrag += HideCanvasGroup;
            m_TitlePiece.OnReleaseDrag += OnStopDrag;
            m_TitlePiece.OnStartDrag += OnStartDrag;
            Initialize();
        }

        private void OnDestroy()
        {
            // Also runs when CO_Initialize destroys the object early, before any handler was
            // added; removing a handler that was never added leaves a C# event unchanged.
            m_TitlePiece.OnReleaseDrag -= HideCanvasGroup;
            m_TitlePiece.OnReleaseDrag -= OnStopDrag;
            m_TitlePiece.OnStartDrag -= OnStartDrag;
        }

        private void HideCanvasGroup()
        {
            m_Group.DOKill();
            m_Group.DOFade(0, 0.3f);
        }

        private void OnStartDrag()
        {
            m_IsDragging = true;
        }

        private void OnStopDrag()
        {
            m_IsDragging = false;
        }

        private void OnEnable()
        {
            if (!m_Initialize) return;
            Initialize();
        }

        private void Initialize()
        {
            m_GambitVisual.SetActive(DataManager.Instance.Data.TutorialDone_Playtest);
        }

        private void Update()
        {
            if (!DataManager.Instance.Data.TutorialDone_Playtest) return;
            if (!m_IsDragging) return;
            // Beyond 100 local units while dragging, the fill grows by 0.5 per second, so an empty
            // bar fills after two seconds of holding; the group's alpha rises by 5 per second.
            if (Vector2.Distance(m_Piece.localPosition, Vector2.zero) > 100 && m_TitlePiece.IsDragging)
            {
                m_Group.DOKill();
                m_Group.alpha += Time.deltaTime * 5;
                m_FilledAmount.fillAmount += Time.deltaTime * 0.5f;
                if (m_FilledAmount.fillAmount >= 1)
                { 
                    Unlock();
                    return;
                }
            }
            else
            {
                // Otherwise the bar drains at 3 per second and is clamped at zero, so a full bar
                // empties in about a third of a second.
                if (m_FilledAmount.fillAmount > 0)
                {
                    m_FilledAmount.fillAmount -= Time.deltaTime * 3;
                    if (m_FilledAmount.fillAmount <= 0)
                        m_FilledAmount.fillAmount = 0;
                }
            }
        }

        private void CheckIfUnlock(BasePieceBehaviour piece)
        {
            Unlock();
        }

        protected void Unlock()
        {
            GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
