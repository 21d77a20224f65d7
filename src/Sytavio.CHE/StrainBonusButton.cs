/*
 * Drives one toggle button for a bonus strain on a strain selection canvas. Initialize must run
 * first: it copies the cost, lock state and localization keys from Library, fills the texts
 * through Translate, and sets the starting state. OnClick either shakes a locked button or flips
 * its state. Activate and Desactivate then keep the check mark, the button sprite and the
 * StrainManager.Instance.TemporaryBonus flag at this bonus's index in step, and Show and Hide pop
 * an info bubble in and out.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    /// <summary>
    /// 
    /// Script used to manage strains
    /// 
    /// </summary>
    public class StrainBonusButton : MonoBehaviour
    {
        /// <summary>
        /// 
        /// DATAS
        /// 
        /// </summary>
        public bool IsLocked
        {
            // Read-only from outside; only Initialize sets the backing field.
            get
            {
                return m_IsLocked;
            }
        }
        public bool IsActivated
        {
            get
            {
                return m_Activated;
            }
            set
            {
                m_Activated = value;
            }
        }
        /// <summary>
        /// This value indexes the name keys and the TemporaryBonus flag, while the cost and lock
        /// lookups in Initialize use its strain argument instead.
        /// </summary>
        [SerializeField] StrainBonus m_Strain = StrainBonus.POCKET_MONEY;
        /// <summary>
        /// Stays -1 until Initialize copies the cost from Library.
        /// </summary>
        [SerializeField] int m_Cost = -1;
        [SerializeField] bool m_Activated;
        
        [SerializeField] Transform m_Check;
        [SerializeField] TMP_Text m_TextCost;
        [SerializeField] Image m_Image;
       
        [SerializeField] Image m_ButtonImage;
        [SerializeField] Sprite m_DisableButton;
        [SerializeField] Sprite m_EnableButton;

        [SerializeField] Transform m_Info;

        [SerializeField] TMP_Text m_StrainName;
        [SerializeField] TMP_Text m_StrainDescription;

        [SerializeField] string m_StrainNameString;
        [SerializeField] string m_StrainDescriptionString;
        [SerializeField] string m_StrainToWinToUnlock;

        [SerializeField] GameObject m_LockedChain;
        CanvasStrainModifier m_CanvasStrainModifier;
        [SerializeField] bool m_IsLocked;

        public void Initialize(StrainBonus strain, bool enable, CanvasStrainModifier canvas, JSONNode node)
        {
            // With a Library cost of 5, the cost label reads "5".
            m_Cost = Library.Instance.StrainInfoBonus[strain].Cost;
            m_TextCost.text = m_Cost.ToString();

            m_CanvasStrainModifier = canvas;
            m_IsLocked = Library.Instance.IsStrainBonusLocked(strain);
            m_LockedChain.SetActive(IsLocked);

            m_StrainNameString = Library.Instance.StrainInfoBonus[m_Strain].StrainName;
            m_StrainDescriptionString = Library.Instance.StrainInfoBonus[m_Strain].StrainNameColored;

            Translate(node);

            // An enabled start snaps straight to the checked look without animation. A disabled
            // start goes through Desactivate, which shrinks the check mark over 0.1 s.
            if (enable)
            {
                m_Activated = true;
                ShowEnable();
            }
            else
            {
                m_Activated = false;
                Desactivate(false);
            }
        }
 
        void Translate(JSONNode node)
        {
            m_StrainName.text = node["bonus"][m_StrainNameString];
            if (IsLocked)
            {
                string unlockStat = node["bonus"][m_StrainToWinToUnlock];

                string lockedText = node["bonus"]["locked"];
                // Each "&" in the locked template becomes the unlock requirement wrapped in a
                // TextMeshPro color tag.
                lockedText = lockedText.Replace("&", "<color=#BC3B4A>" + unlockStat + "</color>");

                m_StrainDescription.text = lockedText;
            }
            else
            {
                m_StrainDescription.text = LocalizationManager.Instance.RewriteDescription(node["bonus"][m_StrainDescriptionString]);
            }
        }

        public void OnClick()
        {
            if (IsLocked)
            {
                // A locked button only shakes for 0.2 s (strength 10, vibrato 100, randomness 90)
                // and plays a refusal sound; its state never changes here.
                transform.DOShakePosition(0.2f, 10, 100, 90);
                AudioManager.Play(AudioEvents.ChainCantTake, false, pitch:UnityEngine.Random.Range(0.9f, 1.1f));
            }
            else
            {
                AudioManager.Play(AudioEvents.UI_Toggle, false, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
                // The state is flipped first so that the branch below runs for the new state.
                m_Activated = !m_Activated;
                if (m_Activated)
                {
                    Activate();
                }
                else
                {
                    Desactivate();
                }
            }
            
        }

        public void Activate()
        {
            IsActivated = true;
            m_Check.DOKill();
            // The check mark pops to full scale in 0.15 s with an overshoot.
            m_Check.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutBack);
            m_ButtonImage.sprite = m_EnableButton;
            StrainManager.Instance.TemporaryBonus[(int)this.m_Strain] = true;
        }
        private void ShowEnable()
        {
            // Killing tweens before setting the scale stops an earlier shrink from overriding the
            // instant full size.
            m_Check.DOKill();
            m_Check.localScale = Vector3.one;
            
            m_ButtonImage.sprite = m_EnableButton;
            StrainManager.Instance.TemporaryBonus[(int)this.m_Strain] = true;
        }
        /// <summary>
        /// Clears the TemporaryBonus flag, swaps to the disabled sprite and shrinks the check mark
        /// to zero.
        /// </summary>
        public void Desactivate(bool decrease = true)
        {
            IsActivated = false;
            m_Check.DOKill();
            m_Check.DOScale(Vector3.zero, 0.1f);
            m_ButtonImage.sprite = m_DisableButton;
            StrainManager.Instance.TemporaryBonus[(int)this.m_Strain] = false;
        }


        // show information about strain
        public void Show()
        {
            AudioManager.Play(AudioEvents.UI_ButtonCollection, false, pitch: Random.Range(0.9f, 1.2f));
            m_Image.DOKill();

            //show bubble
            m_Info.localRotation = Quaternion.Euler(0, 0, 20);
            // The bubble starts tilted 20 degrees and rotates upright over 0.65 s, while it scales
            // to full size in 0.25 s.
            m_Info.DOLocalRotate(Vector3.zero, 0.65f, RotateMode.Fast).SetEase(Ease.OutBack);
            m_Info.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
        }

        // hide information about strain
        public void Hide()
        {
            m_Image.DOKill();
            // Only the scale is animated back to zero; the rotation stays as Show left it.
            m_Info.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutBack);
        }

    }
}
