/*
 * Fills a title and a description once, in Start, from the translation tree, using section and key
 * names set in the inspector; the description also passes through RewriteDescription.
 */
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class MoreInfos : MonoBehaviour
    {
        [SerializeField]
        private string m_SectionName = "piece-info";
        [SerializeField]
        private string m_TitleName = "golden-piece-name";
        [SerializeField]
        private string m_DescriptionName = "golden-piece-desc";

        [SerializeField]
        private TMP_Text m_Title = null;
        [SerializeField]
        private TMP_Text m_Description = null;

        private void Start()
        {
            m_Title.text = LocalizationManager.Instance.GetTraduction()[m_SectionName][m_TitleName];
            m_Description.text = LocalizationManager.Instance.GetTraduction()[m_SectionName][m_DescriptionName];
            // The raw translation is assigned first, then replaced by its rewritten form.
            m_Description.text = LocalizationManager.Instance.RewriteDescription(m_Description.text);
        }
    }
}
