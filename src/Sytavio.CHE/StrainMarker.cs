/*
 * Shows whether the canvas strain score has reached this marker's threshold, and turns its strain
 * on or off to match. Start subscribes UpdateVisual to the canvas's OnChangeGaugeValue event, and
 * OnEnable refreshes the visual and the localized texts, so the marker follows every gauge change.
 * UpdateVisual compares CurrentStrainScore with Value and uses m_Activated so that it acts only
 * when the score crosses the threshold. On a crossing it swaps sprites and text colour and writes
 * StrainManager.Instance.TemporaryStrain at this strain's index.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

namespace Sytavio.CHE
{
    /// <summary>
    /// 
    /// STRAIN INDICATOR ON THE CANVAS
    /// 
    /// </summary>
    public class StrainMarker : MonoBehaviour
    {
        /// <summary>
        /// 
        /// PUBLIC DATAS
        /// 
        /// </summary>
        public int Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        // number to beat to enable the strain
        [Header("SETTINGS")]
        [SerializeField] int m_Value = 7;

        // color of text when inactive
        [SerializeField] Color m_DefaultTextColor = Color.black;
        // color of text when active
        [SerializeField] Color m_ActivatedTextColor = Color.black;
        // ref to text
        [Header("REFERENCES")]
        [SerializeField] TMP_Text m_Text;
        // ref to transform to bump
        [SerializeField] Transform m_TransformToBump;
        // ref to indicator image
        [SerializeField] Image m_ArrowImage;
        [SerializeField] Image m_CircleImage;

        //sprite of the inactive arrow
        [SerializeField] Sprite m_DefaultArrowSprite;
        //sprite of the activated arrow
        [SerializeField] Sprite m_ActivatedArrowSprite;

        //sprite of the inactive circle
        [SerializeField] Sprite m_DefaultCircleSprite;
        //sprite of the activated circle
        [SerializeField] Sprite m_ActivatedCircleSprite;

        [SerializeField] TMP_Text m_StrainName;
        [SerializeField] TMP_Text m_StrainDescription;
        [SerializeField] Transform m_Info;
        /// <summary>
        /// Selects both the strain texts read from Library and the TemporaryStrain entry this
        /// marker writes.
        /// </summary>
        [SerializeField] Strain m_StrainType = Strain.LOCKS;

        [SerializeField] CanvasStrainModifier m_Canvas;

        [SerializeField] ParticleSystem m_PS_Enabled;

        /// <summary>
        /// Remembers the last state so the bump and sprite swap run once per crossing rather than
        /// on every gauge change.
        /// </summary>
        [SerializeField] bool m_Activated;


        /// <summary>
        /// 
        /// Memberfunctions
        /// 
        /// </summary>
        private void Start()
        {
            // Start runs after the first OnEnable, so the first refresh comes from OnEnable; after
            // that, each gauge change calls UpdateVisual.
            m_Canvas.OnChangeGaugeValue += UpdateVisual;
        }
        private void OnEnable()
        {
            UpdateVisual();
            Traduction();
        }

        private void Traduction()
        {
            string strainName = Library.Instance.StrainInfo[m_StrainType].StrainName;
            string strainNameColored = Library.Instance.StrainInfo[m_StrainType].StrainNameColored;

            // Both the name and the description pass through RewriteDescription, using keys taken
            // from Library for this strain.
            m_StrainName.text = LocalizationManager.Instance.RewriteDescription(LocalizationManager.Instance.GetTraduction()["strain"][strainName]);
            m_StrainDescription.text = LocalizationManager.Instance.RewriteDescription(LocalizationManager.Instance.GetTraduction()["strain"][strainNameColored]);
        }

        private void OnDestroy()
        {
            if (StrainManager.Instance != null)
            {
                // Unsubscribing stops the canvas from calling UpdateVisual on a destroyed marker.
                // This step is skipped when StrainManager.Instance is null.
                m_Canvas.OnChangeGaugeValue -= UpdateVisual;
            }
        }
        /// <summary>
        ///  Update visual based on number to beat
        /// </summary>
        public void UpdateVisual()
        {
            // A score equal to Value counts as reached. With Value 7, a score going from 6 to 7
            // activates the marker, 7 to 9 only replays the particles, and 9 to 6 turns it off.
            if (m_Canvas.CurrentStrainScore >= this.Value)
            {
                if (m_Activated)
                {
                    // When already active, only the particles restart; the visuals and flag stay
                    // as they are.
                    m_PS_Enabled.Play();
                    return;
                }

                m_TransformToBump.DOKill();
                m_TransformToBump.localScale = Vector3.one;
                // The marker grows to 1.1 over 0.3 s. The second tween waits 0.4 s, after the
                // first has ended, then settles back to 1 over 0.2 s.
                m_TransformToBump.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBack);
                m_TransformToBump.DOScale(Vector3.one * 1f, 0.2f).SetDelay(0.4f);
                m_Activated = true;
                m_Text.color = m_ActivatedTextColor;
                m_ArrowImage.sprite = m_ActivatedArrowSprite;
                m_CircleImage.sprite = m_ActivatedCircleSprite;
                StrainManager.Instance.TemporaryStrain[(int)this.m_StrainType] = true;

                m_PS_Enabled.Play();
            }
            else

            {

                // When already inactive, the particles are stopped and nothing else changes.
                if (!m_Activated)
                {
                    m_PS_Enabled.Stop();
                    return;
                }

                // Killing the bump and resetting the scale stops a half-run bump from leaving the
                // marker oversized.
                m_TransformToBump.DOKill();
                m_TransformToBump.localScale = Vector3.one;

                m_Activated = false;
                m_Text.color = m_DefaultTextColor;
                m_ArrowImage.sprite = m_DefaultArrowSprite;
                m_CircleImage.sprite = m_DefaultCircleSprite;
                StrainManager.Instance.TemporaryStrain[(int)this.m_StrainType] = false;
                m_PS_Enabled.Stop();
            }
        }

        public void ShowInfo()
        {
            m_Info.DOKill();

            //show bubble
            m_Info.localRotation = Quaternion.Euler(0, 0, 20);
            // The bubble starts tilted 20 degrees, rotates upright over 0.65 s and grows to full
            // size in 0.25 s.
            m_Info.DOLocalRotate(Vector3.zero, 0.65f, RotateMode.Fast).SetEase(Ease.OutBack);
            m_Info.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
        }

        public void HideInfo()
        {
            m_Info.DOKill();
            // The bubble shrinks to zero over 0.25 s with the default ease, since no ease is set.
            m_Info.DOScale(Vector3.zero, 0.25f);
        }
    }
}
