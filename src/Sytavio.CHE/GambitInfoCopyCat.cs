/*
 * Gambit panel whose description comes from Library.CopyCatDescription instead of the translation
 * tree, and is refreshed whenever GambitManager reports a new copy-cat piece type.
 */
using Sytavio.Core;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{

    public class GambitInfoCopyCat : GambitInfo
    {
        [SerializeField]
        private AutoLayoutRebuilder[] m_Rebuilder = null;

        protected override void Start()
        {
            // base.Start already runs this class's Traduction; the subscription and the immediate
            // UpdateText then cover the current piece type and later changes.
            base.Start();
            GambitManager.Instance.OnUpdateCopyCatPiece += UpdateText;
            UpdateText(GambitManager.Instance.CopyCatPieceType);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (GambitManager.Instance)
            {
                GambitManager.Instance.OnUpdateCopyCatPiece -= UpdateText;
            }
        }
        /// <summary>
        /// The description is read from Library, not built from the pieceType argument.
        /// </summary>
        private void UpdateText(PieceType pieceType)
        {
            StartCoroutine(CO_UpdateText(0.1f));
        }

        protected override void Traduction()
        {
            // Base fills every field first; only the description differs here, replaced by
            // Library's text.
            base.Traduction();
            JSONNode node = LocalizationManager.Instance.GetTraduction();
            m_TextTitle.text = node["gambit"][m_Gambit.Info.GambitName];
            m_TextDescription.text = Library.Instance.CopyCatDescription();
            m_TextRarity.text = node["rarity"][Library.Instance.ColorPerRarity[m_Gambit.Info.Rarity].RarityName];
        }

        private IEnumerator CO_UpdateText(float delay)
        {
            // The description is rewritten 0.1 s after the event, then this class's own rebuilder
            // array, separate from m_Rebuilders, is rebuilt.
            yield return new WaitForSeconds(delay);
            m_TextDescription.text = Library.Instance.CopyCatDescription();

            foreach (AutoLayoutRebuilder layout in m_Rebuilder)
            {
                layout.RebuildLayout();
            }
        }
    }
}
