/*
 * Gambit panel whose description comes from Library.DragonEggDescription; the description is
 * rewritten and its layouts rebuilt each time ChessDataManager raises OnUpdateDragonEgg.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitInfoDragonEgg : GambitInfo
    {
        [SerializeField]
        private AutoLayoutRebuilder[] m_Rebuilder = null;

        protected override void Start()
        {
            base.Start();
            ChessDataManager.Instance.OnUpdateDragonEgg += UpdateText;
            // Applied once right away, after base.Start has already run this class's Traduction.
            UpdateText(ChessDataManager.Instance.DragonEggRarity);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ChessDataManager.Instance)
            {
                ChessDataManager.Instance.OnUpdateDragonEgg -= UpdateText;
            }
        }

        protected override void Traduction()
        {
            // Base fills every field first, then the description is replaced by Library's text.
            base.Traduction();
            JSONNode node = LocalizationManager.Instance.GetTraduction();
            m_TextTitle.text = node["gambit"][m_Gambit.Info.GambitName];
            m_TextDescription.text = Library.Instance.DragonEggDescription();
            m_TextRarity.text = node["rarity"][Library.Instance.ColorPerRarity[m_Gambit.Info.Rarity].RarityName];
        }

        private void UpdateText(Rarity rarity)
        {
            // Unlike the copy-cat and eugenics panels, the rewrite happens at once rather than
            // after a delay, and the text comes from Library, not from the rarity argument.
            m_TextDescription.text = Library.Instance.DragonEggDescription();
            foreach (AutoLayoutRebuilder layout in m_Rebuilder)
            {
                layout.RebuildLayout();
            }
        }
    }
}
