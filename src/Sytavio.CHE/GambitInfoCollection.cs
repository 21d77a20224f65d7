/*
 * Fills and animates a gambit info panel in a collection view. Initialize writes the title,
 * description and rarity badge from the localization JSON. It shows either a locked hint or the
 * full unlocked description, and it places the medal widgets. Show and Hide then use DOTween to
 * drive the panel's scale and tilt and the medal container's slide. A locked hint can end with a
 * progress counter read from save data by AddUnlockInfos, and RebuildLayout runs after the texts
 * change so the layout fits them. Branches read DataManager's MaxDifficultyReached and
 * GameManager's Demo flag to decide which parts appear.
 */
using Febucci.UI.Core;
using Febucci.UI.Core.Parsing;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class GambitInfoCollection: MonoBehaviour
    {

        [SerializeField] private TMP_Text m_TextTitle;
        [SerializeField] private TMP_Text m_TextDescription;
        [SerializeField] private TMP_Text m_TextRarity;
        [SerializeField] private Image m_RarityContainer;
        [SerializeField] private Outline m_OutlineRarity;
        [SerializeField] private Transform m_MedalContainer;
        /// <summary>
        /// Anchor whose localPosition is the hidden target for m_MedalContainer; Initialize snaps
        /// to it for locked gambits, and Show (when locked) and Hide slide to it.
        /// </summary>
        [SerializeField] private Transform m_MedalContainer_HiddenPlace;
        /// <summary>
        /// Anchor whose localPosition Show slides m_MedalContainer to when the gambit is unlocked.
        /// </summary>
        [SerializeField] private Transform m_MedalContainer_VisiblePlace;
        [SerializeField] private GambitMedalHolder m_MedalHolder;
        /// <summary>
        /// Kept at scale zero unless the gambit is unlocked, MaxDifficultyReached is at least 0 and
        /// the gambit has at least one medal; only then is it scaled up with a tilt.
        /// </summary>
        [SerializeField] private Transform m_MedalInfoContainer;
        /// <summary>
        /// RebuildLayout rebuilds every entry after the texts change, so the layout sizes follow
        /// the new text lengths.
        /// </summary>
        [SerializeField] private AutoLayoutRebuilder[] m_LayoutRebuilders;

        /// <summary>
        /// Moves the panel onto placeToReach's world position and fills it for either the locked or
        /// the unlocked state. It never touches the panel's own scale, so visibility is left to
        /// Show and Hide.
        /// </summary>
        public void Initialize(SO_Gambit infos, Transform placeToReach, bool unlocked)
        {
            transform.position = placeToReach.position;
            JSONNode scenario = LocalizationManager.Instance.GetTraduction();
            
            // Locked gambits get a generic title; after the demo check, the hint is chosen in
            // order: a Discord unlock, then too few gambits unlocked yet, then the gambit's own
            // hint.
            if (!unlocked)
            {
                m_TextTitle.text = scenario["gambit-unlock"]["locked"];

                // In the demo every locked gambit shows the same notice, and the early return
                // skips the hint choice and the medal container resets below.
                if (GameManager.Instance.Demo)
                {
                    m_TextDescription.text =
                        LocalizationManager.Instance.RewriteDescription(scenario["gambit-unlock"]
                            ["not-available-in-demo"]);
                    m_RarityContainer.gameObject.SetActive(false);
                    
                    RebuildLayout();
                    return;
                }
                
                if (infos.UnlockInfos == Unlock_Infos.DISCORD)
                {
                    m_TextDescription.text =
                        LocalizationManager.Instance.RewriteDescription(scenario["gambit-unlock-method"]
                            ["discord"]);
                }
                else if (DataManager.Instance.Data.GambitUnlocked.Count < infos.GambitToUnlockToHaveAHint)
                {
                    // If fewer gambits are unlocked than GambitToUnlockToHaveAHint, a generic hint
                    // is shown with '&' replaced by the threshold in blue. With a threshold of 5
                    // and 3 unlocked, '&' becomes '<color=#00B0FF>5</color>'.
                    m_TextDescription.text = scenario["gambit-unlock-method"]
                        ["unlock"].Replace("&", "<color=#00B0FF>" + (infos.GambitToUnlockToHaveAHint) + "</color>");
                }
                else
                {
                    // Once enough gambits are unlocked, the hint keyed by the gambit ID is shown,
                    // followed by the saved progress counter from AddUnlockInfos.
                    m_TextDescription.text =
                        LocalizationManager.Instance.RewriteDescription(scenario["gambit-unlock-method"]
                            [infos.ID])
                        + AddUnlockInfos(infos);
                }
                m_RarityContainer.gameObject.SetActive(false);
                
                // DOKill stops any running tween first; otherwise a slide or scale still playing
                // from an earlier Show would overwrite these snapped values on its next update.
                m_MedalContainer.DOKill();
                m_MedalContainer.localPosition = m_MedalContainer_HiddenPlace.localPosition;
                m_MedalInfoContainer.DOKill();
                m_MedalInfoContainer.localScale = Vector3.zero;
            }
            else
            {
                m_RarityContainer.gameObject.SetActive(true);
                m_TextTitle.text = scenario["gambit"][infos.GambitName];
                // Three gambits take their description from Library methods instead of a fixed
                // translation key; every other gambit uses its GambitDescription key.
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

                // RewriteDescription runs on both sources of text, so the Library descriptions go
                // through the same rewriting as the translated ones.
                m_TextDescription.text = LocalizationManager.Instance.RewriteDescription(m_TextDescription.text);
                
                // The ColorPerRarity entry for the gambit's rarity gives both the translation key
                // for the label and the fill and outline colors.
                m_TextRarity.text = scenario["rarity"][Library.Instance.ColorPerRarity[infos.Rarity].RarityName];
                RarityColor color = Library.Instance.ColorPerRarity[infos.Rarity];
                
                m_RarityContainer.color = color.MainColor;
                m_OutlineRarity.effectColor = color.SecondaryColor;

                // Medals appear only once MaxDifficultyReached is at least 0; below that, the
                // medal info stays at scale zero.
                if (DataManager.Instance.Data.MaxDifficultyReached >= 0)
                {
                    m_MedalHolder.Initialize(infos.ID);
                    if (GambitMedalManager.Instance.HasAnyMedal(infos.ID))
                    {
                        m_MedalInfoContainer.DOKill();
                        // The medal info starts tilted 10 degrees. After a 0.25 s delay it turns
                        // upright over 0.65 s, while it scales up over 0.25 s. SetUpdate(true)
                        // makes both tweens ignore Time.timeScale, so they also play while the
                        // game is paused.
                        m_MedalInfoContainer.localRotation = Quaternion.Euler(0f, 0f, 10f);
                        m_MedalInfoContainer.DOLocalRotate(Vector3.zero, .65f).SetDelay(.25f).SetEase(Ease.OutBack).SetUpdate(true);
                        m_MedalInfoContainer.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
                    }
                    else
                    {
                        m_MedalInfoContainer.DOKill();
                        m_MedalInfoContainer.localScale = Vector3.zero;
                    }
                }
                else
                {
                    m_MedalInfoContainer.DOKill();
                    m_MedalInfoContainer.localScale = Vector3.zero;
                }
            }
            
            // Runs after both branches so the layout matches the text just written.
            RebuildLayout();
        }

        /// <summary>
        /// Calls RebuildLayout on each entry of m_LayoutRebuilders in array order; an empty array
        /// does nothing.
        /// </summary>
        void RebuildLayout()
        {
            for (int i = 0; i < m_LayoutRebuilders.Length; i++)
            {
                m_LayoutRebuilders[i].RebuildLayout();
            }
        }
        
        /// <summary>
        /// Returns the saved progress counter for the gambit's unlock condition as a suffix for the
        /// hint text, or an empty string for NONE and DISCORD.
        /// </summary>
        private string AddUnlockInfos(SO_Gambit infos)
        { 
            if (infos.UnlockInfos == Unlock_Infos.NONE) return "";
            
            int value = 0;
            // Each enum value maps to its own counter in the save data. A value with no case here
            // throws ArgumentOutOfRangeException, so the locked hint for such a gambit throws
            // instead of showing.
            switch (infos.UnlockInfos)
            {
                case Unlock_Infos.APOCALYPSE:
                    value = DataManager.Instance.Data.Apocalypse_Unlock;
                    break;
                case Unlock_Infos.ARTEMIS:
                    value = DataManager.Instance.Data.ArtemisUnlock;
                    break;
                case Unlock_Infos.AXE:
                    value = DataManager.Instance.Data.AxeUnlock;
                    break;
                case Unlock_Infos.BAIT:
                    value = DataManager.Instance.Data.BaitUnlock;
                    break;
                case Unlock_Infos.BANNER:
                    value = DataManager.Instance.Data.BannerUnlock;
                    break;
                case Unlock_Infos.BARRON:
                    value = DataManager.Instance.Data.BarronUnlock;
                    break;
                case Unlock_Infos.BRAVE_KNIGHT:
                    value = DataManager.Instance.Data.BraveKnightUnlock;
                    break;
                case Unlock_Infos.BRIBE:
                    value = DataManager.Instance.Data.BribeUnlock;
                    break;
                case Unlock_Infos.BUBBLE:
                    value = DataManager.Instance.Data.BubbleShieldUnlock;
                    break;
                case Unlock_Infos.CANDLE:
                    value = DataManager.Instance.Data.CandleUnlock;
                    break;
                case Unlock_Infos.CAULDRON:
                    value = DataManager.Instance.Data.CauldronUnlock;
                    break;
                case Unlock_Infos.COWBOY:
                    value = DataManager.Instance.Data.CowboyHorseUnlock;
                    break;
                case Unlock_Infos.DAINSLEAF:
                    value = DataManager.Instance.Data.DainsleafUnlock;
                    break;
                case Unlock_Infos.EMPRESS:
                    value = DataManager.Instance.Data.EmpressUnlock;
                    break;
                case Unlock_Infos.EXORCIST:
                    value = DataManager.Instance.Data.ExorcistUnlock;
                    break;
                case Unlock_Infos.GLORIOUS_EVOLUTION:
                    value = DataManager.Instance.Data.GloriousEvolution_Unlock;
                    break;
                case Unlock_Infos.GOLDEN_CLOVER:
                    value = DataManager.Instance.Data.GoldenClover_Unlock;
                    break;
                case Unlock_Infos.GOLDEN_IDOL:
                    value = DataManager.Instance.Data.GoldenIdol_Unlock;
                    break;
                case Unlock_Infos.GOLDEN_STAIRS:
                    value = DataManager.Instance.Data.GoldenStairs_Unlock;
                    break;
                case Unlock_Infos.GOLDEN_TREASURE:
                    value = DataManager.Instance.Data.GoldenTreasure_Unlock;
                    break;
                case Unlock_Infos.HERO_ARMOR:
                    value = DataManager.Instance.Data.HeroArmor_Unlock;
                    break;
                case Unlock_Infos.COMMERCIAL_GESTURE:
                    value = DataManager.Instance.Data.CommercialGesture_Unlock;
                    break;
                case Unlock_Infos.GOLD_SEEKER:
                    value = DataManager.Instance.Data.GoldSeeker_Unlock;
                    break;
                case Unlock_Infos.HUNTER_TROPHEE:
                    value = DataManager.Instance.Data.HunterTrophy_Unlock;
                    break;
                case Unlock_Infos.KING_OF_WINTER:
                    value = DataManager.Instance.Data.KingOfWinter_Unlock;
                    break;
                case Unlock_Infos.LICH:
                    value = DataManager.Instance.Data.Lich_Unlock;
                    break;
                case Unlock_Infos.LUCKY_COIN:
                    value = DataManager.Instance.Data.LuckyCoin_Unlock;
                    break;
                case Unlock_Infos.MAKIBISHI:
                    value = DataManager.Instance.Data.Makibishi_Unlock;
                    break;
                case Unlock_Infos.MEDAL:
                    value = DataManager.Instance.Data.Medal_Unlock;
                    break;
                case Unlock_Infos.MINI_ROOK:
                    value = DataManager.Instance.Data.Minirook_Unlock;
                    break;
                case Unlock_Infos.MIRACLE:
                    value = DataManager.Instance.Data.Miracle_Unlock;
                    break;
                case Unlock_Infos.NECROMANCER:
                    value = DataManager.Instance.Data.Necromancer_Unlock;
                    break;
                case Unlock_Infos.PEGASUS:
                    value = DataManager.Instance.Data.PegasusUnlock;
                    break;
                case Unlock_Infos.PENDANT:
                    value = DataManager.Instance.Data.Pendant_Unlock;
                    break;
                case Unlock_Infos.PRIEST:
                    value = DataManager.Instance.Data.Priest_Unlock;
                    break;
                case Unlock_Infos.REINCARNATION:
                    value = DataManager.Instance.Data.Reincarnation_Unlock;
                    break;
                case Unlock_Infos.SERAPHIN:
                    value = DataManager.Instance.Data.Seraphin_Unlock;
                    break;
                case Unlock_Infos.SHOOTING_STAR:
                    value = DataManager.Instance.Data.ShootingStar_Unlock;
                    break;
                case Unlock_Infos.SHIELD:
                    value = DataManager.Instance.Data.Shield_Unlock;
                    break;
                case Unlock_Infos.SPY:
                    value = DataManager.Instance.Data.Spy_Unlock;
                    break;
                case Unlock_Infos.STEEL_JAW:
                    value = DataManager.Instance.Data.SteelJaw_Unlock;
                    break;
                case Unlock_Infos.SUN:
                    value = DataManager.Instance.Data.Sun_Unlock;
                    break;
                case Unlock_Infos.SUPPLY_BOX:
                    value = DataManager.Instance.Data.SupplyBox_Unlock;
                    break;
                case Unlock_Infos.TRAMPOLINE:
                    value = DataManager.Instance.Data.Trampoline_Unlock;
                    break;
                case Unlock_Infos.VALHALLA:
                    value = DataManager.Instance.Data.Valhalla_Unlock;
                    break;
                case Unlock_Infos.VIOLET:
                    value = DataManager.Instance.Data.Violet_Unlock;
                    break;
                case Unlock_Infos.WHITE_CROWN:
                    value = DataManager.Instance.Data.WhiteCrown_Unlock;
                    break;
                case Unlock_Infos.MONGER:
                    value = DataManager.Instance.Data.Monger_Unlock;
                    break;
                case Unlock_Infos.WAR_HORSE:
                    value = DataManager.Instance.Data.WarHorse_Unlock;
                    break;
                case Unlock_Infos.COPYCAT:
                    value = DataManager.Instance.Data.CopyCat_Unlock;
                    break;
                case Unlock_Infos.RESURRECTION_STONE:
                    value = DataManager.Instance.Data.ResurrectionStone_Unlock;
                    break;
                case Unlock_Infos.SQUIRE:
                    value = DataManager.Instance.Data.Squire_Unlock;
                    break;
                case Unlock_Infos.JOKEY:
                    value = DataManager.Instance.Data.Jokey_Unlock;
                    break;
                case Unlock_Infos.DEPTH_CREATURE:
                    value = DataManager.Instance.Data.CreatureOfTheDepth_Unlock;
                    break;
                case Unlock_Infos.MERCENARY:
                    value = DataManager.Instance.Data.Mercenary_Unlock;
                    break;
                case Unlock_Infos.GLUTTONY:
                    value = DataManager.Instance.Data.Gluttony_Unlock;
                    break;
                case Unlock_Infos.POPE:
                    value = DataManager.Instance.Data.Pope_Unlock;
                    break;
                // Discord unlocks have no counter, so no suffix is added.
                case Unlock_Infos.DISCORD:
                    return "";
                case Unlock_Infos.OLD_SHIELD:
                    value = DataManager.Instance.Data.OldShield_Unlock;
                    break;
                case Unlock_Infos.CN_OPENING:
                    value = DataManager.Instance.Data.ChineseOpening_Unlock;
                    break;
                case Unlock_Infos.THE_ROOK:
                    value = DataManager.Instance.Data.TheROOOOOK_Unlock;
                    break;
                case Unlock_Infos.SAVAGE_MAT:
                    value = DataManager.Instance.Data.SavageMat_Unlock;
                    break;
                case Unlock_Infos.BULLET:
                    value = DataManager.Instance.Data.HyperBullet_Unlock;
                    break;
                case Unlock_Infos.ENIGMA:
                    value = DataManager.Instance.Data.Enigma_Unlock;
                    break;
                case Unlock_Infos.BETH:
                    value = DataManager.Instance.Data.Beth_Unlock;
                    break;
                case Unlock_Infos.GOAT:
                    value = DataManager.Instance.Data.GOAT_Unlock;
                    break;
                case Unlock_Infos.NEMO:
                    value = DataManager.Instance.Data.Nemo_Unlock;
                    break;
                case Unlock_Infos.ANNA:
                    value = DataManager.Instance.Data.Anna_Unlock;
                    break;
                case Unlock_Infos.DINA:
                    value = DataManager.Instance.Data.Dina_Unlock;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            } 
            // A counter of 3 gives '<br><color=#ABABAB>[3]', which puts the count on a new line,
            // in grey, after the hint.
            return "<br><color=#ABABAB>[" + value + "]";
        }

        /// <summary>
        /// Pops the panel in from scale zero. If the difficulty and demo checks pass, it also
        /// slides the medal container to match the unlocked flag.
        /// </summary>
        public void Show(bool unlocked)
        {
            transform.DOKill();
            // Scale is reset to zero even when the next check fails, so with MaxDifficultyReached
            // below -2 the panel stays invisible.
            transform.localScale = Vector3.zero;
            
            if (DataManager.Instance.Data.MaxDifficultyReached >= -2)
            {
                // Scales up over 0.4 s while it turns from a 10 degree tilt to upright over 0.65
                // s; both tweens ignore Time.timeScale.
                transform.DOScale(Vector3.one, .4f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
                transform.localRotation = Quaternion.Euler(Vector3.forward * 10f);
                transform.DORotate(Vector3.zero, .65f).SetEase(Ease.OutBack).SetUpdate(true);
            }

            if (DataManager.Instance.Data.MaxDifficultyReached >= 0)
            {
                // In the demo the medal container is not moved, so it keeps whatever position it
                // had.
                if (GameManager.Instance.Demo)
                    return;
                else
                {
                    // Locked gambits send the container to the hidden anchor, the same place
                    // Initialize snapped it to.
                    if (unlocked)
                    {
                        m_MedalContainer.DOKill();
                        m_MedalContainer.DOLocalMove(m_MedalContainer_VisiblePlace.localPosition, .25f)
                            .SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
                    }
                    else
                    {
                        m_MedalContainer.DOKill();
                        m_MedalContainer.DOLocalMove(m_MedalContainer_HiddenPlace.localPosition, .25f)
                            .SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks the panel to zero over 0.4 s and slides the medal container to its hidden
        /// anchor, under the same difficulty and demo checks as Show.
        /// </summary>
        public void Hide()
        {
            // Killing tweens first stops a Show animation that is still playing from fighting the
            // shrink.
            transform.DOKill();
            
            if (DataManager.Instance.Data.MaxDifficultyReached >= -2)
            {
                transform.DOScale(Vector3.zero, .4f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);
            }

            if (DataManager.Instance.Data.MaxDifficultyReached >= 0)
            {
                if (GameManager.Instance.Demo)
                    return;
                else
                {
                    m_MedalContainer.DOKill();
                    m_MedalContainer.DOLocalMove(m_MedalContainer_HiddenPlace.localPosition, .25f)
                        .SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);
                }
            }
        }
    }
}
