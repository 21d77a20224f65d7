/*
 * Gambit panel whose description comes from Library.EugenicsDescription instead of the translation
 * tree, and is refreshed whenever GambitManager reports a new gambit focus.
 */
using Sytavio.Core;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitInfoEugenics : GambitInfo
    {
        [SerializeField]
        private AutoLayoutRebuilder[] m_Rebuilder = null;

        protected override void Start()
        {
            // base.Start already runs this class's Traduction; the subscription and the immediate
            // UpdateText then cover the current focus and later changes.
            base.Start();
            GambitManager.Instance.OnUpdateEugenicGambitFocus += UpdateText;
            UpdateText(GambitManager.Instance.GambitFocus);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (GambitManager.Instance)
            {
                GambitManager.Instance.OnUpdateEugenicGambitFocus -= UpdateText;
            }
        }

        /// <summary>
        /// The description is read from Library, not built from the focus argument.
        /// </summary>
        private void UpdateText(Gambit_Focus focus)
        {
            StartCoroutine(CO_UpdateText(0.1f));
        }

        protected override void Traduction()
        {
            // Base fills every field first; only the description differs here.
            base.Traduction();
            JSONNode node = LocalizationManager.Instance.GetTraduction();
            m_TextTitle.text = node["gambit"][m_Gambit.Info.GambitName];
            m_TextDescription.text = Library.Instance.EugenicsDescription();
            m_TextRarity.text = node["rarity"][Library.Instance.ColorPerRarity[m_Gambit.Info.Rarity].RarityName];
        }

        private IEnumerator CO_UpdateText(float delay)
        {
            // The description is rewritten 0.1 s after the event, then this class's own rebuilder
            // array is rebuilt.
            yield return new WaitForSeconds(delay);
            m_TextDescription.text = Library.Instance.EugenicsDescription();
            foreach (AutoLayoutRebuilder layout in m_Rebuilder)
            {
                layout.RebuildLayout();
            }
        }
    }
}
