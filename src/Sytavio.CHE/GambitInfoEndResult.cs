/*
 * Shows a gambit's title, description and rarity badge on a results panel, with a pop-in and a
 * shrink animation. Initialize fills the texts from the localization JSON the same way as the
 * unlocked branch of GambitInfoCollection, but with no locked hints or medals. Show scales the
 * panel up and rebuilds its layout, and Hide scales it back to zero.
 */
using Febucci.UI.Core;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class GambitInfoEndResult: MonoBehaviour
    {

        [SerializeField] private TMP_Text m_TextTitle;
        [SerializeField] private TMP_Text m_TextDescription;
        [SerializeField] private TMP_Text m_TextRarity;
        [SerializeField] private Image m_RarityContainer;
        [SerializeField] private Outline m_OutlineRarity;
        [SerializeField] private AutoLayoutRebuilder m_Rebuilder;

        /// <summary>
        /// Places the panel at placeToReach's world position and writes the texts; the layout is
        /// rebuilt in Show, not here.
        /// </summary>
        public void Initialize(SO_Gambit infos, Transform placeToReach)
        {
            transform.position = placeToReach.position;
            JSONNode scenario = LocalizationManager.Instance.GetTraduction();
            
            m_RarityContainer.gameObject.SetActive(true);
            
            m_TextTitle.text = scenario["gambit"][infos.GambitName];
            // Three gambits get their descriptions from Library methods; every description then
            // passes through RewriteDescription.
            if (infos.GambitName.Equals("copycat_name"))
            {
                m_TextDescription.text = Library.Instance.CopyCatDescription();
            }
            else if (infos.GambitName.Equals("dragon-egg_name"))
            {
                m_TextDescription.text = Library.Instance.DragonEggDescription();
            }
            else if (infos.GambitName.Equals("eugenics_name"))
            {
                m_TextDescription.text = Library.Instance.EugenicsDescription();
            }
            else
            {
                m_TextDescription.text = scenario["gambit"][infos.GambitDescription];
            }

            m_TextDescription.text = LocalizationManager.Instance.RewriteDescription(m_TextDescription.text);
            
            m_TextRarity.text = scenario["rarity"][Library.Instance.ColorPerRarity[infos.Rarity].RarityName];
            RarityColor color = Library.Instance.ColorPerRarity[infos.Rarity];
            
            m_RarityContainer.color = color.MainColor;
            m_OutlineRarity.effectColor = color.SecondaryColor;
            
            
        }

        public void Show()
        {
            transform.DOKill();
            // Starts from scale zero and a 20 degree tilt, then scales up over 0.4 s and turns
            // upright over 0.65 s, both ignoring Time.timeScale. The same call rebuilds the
            // layout, so sizes follow the text that Initialize wrote.
            transform.localScale = Vector3.zero;
            transform.localRotation = Quaternion.Euler(0, 0, 20f);
            transform.DOLocalRotate(Vector3.zero, .65f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
            transform.DOScale(Vector3.one, .4f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
            m_Rebuilder.RebuildLayout();
        }

        public void Hide()
        {
            transform.DOKill();

            // Shrinks to zero over 0.4 s with an InBack ease, independent of Time.timeScale.
            transform.DOScale(Vector3.zero, .4f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);
        }
    }
}
