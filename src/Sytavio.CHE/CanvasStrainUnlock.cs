/*
 * Builds and animates the panel that announces newly unlocked strains, bonuses and difficulties.
 * Initialize compares the save data's unlock flags with what the data marks as reached, creates
 * one item under m_Parent for each new reward, and sets that reward's flag so it is announced only
 * once. It writes the save only when something changed. Enabling the object runs the delayed
 * DOTween slide-in and fills the header texts from the current translation. Close plays the
 * reverse and deactivates the object when its tweens end, so the next enable replays the intro.
 */
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class CanvasStrainUnlock : MonoBehaviour
    {
        /// <summary>
        /// Only the localPosition of m_HiddenPlace and m_PlaceToReach is copied onto this panel, so
        /// the markers mean something only if they share its parent space.
        /// </summary>
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_PlaceToReach;
        [SerializeField] private Transform m_HiddenPlace;
        [SerializeField] private Image m_Background;
        [SerializeField] private Transform m_ButtonContainer;
        [SerializeField] private TMP_Text m_TextHeader;
        [SerializeField] private TMP_Text m_TextExplanation;
        [SerializeField] private StrainUnlockItem m_StrainUnlockPrefab;
        [SerializeField] private StrainBonusUnlockItem m_StrainBonusUnlockPrefab;
        [SerializeField] private DifficultyUnlockItem m_DifficultyUnlockPrefab;

        /// <summary>
        /// Holds the instantiated reward items, and is emptied at the start of every Initialize.
        /// </summary>
        [SerializeField] private Transform m_Parent;

        /// <summary>
        /// Runs on each activation, including after Close deactivates the panel, so the intro and
        /// the texts are redone every time it is shown.
        /// </summary>
        private void OnEnable()
        {
            Appear();
            Traduction();
        }


        /// <summary>
        /// Returns true when at least one item was created and the save was written. The
        /// first-access branch returns early, so any other pending rewards wait for a later call.
        /// </summary>
        public bool Initialize()
        {
            // Every branch that adds an item sets this, so the data is stored once at the end
            // rather than once per reward.
            bool hasToSave = false;

            JSONNode traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();

            // Destroy is deferred until after the current update loop. The old items therefore
            // still exist while the new ones are added after them, and they are gone before
            // rendering.
            for (int i = m_Parent.childCount - 1; i >= 0; i--)
            {
                Destroy(m_Parent.GetChild(i).gameObject);
            }

            // Fixed first-time set: (Strain)(i + 3) gives enum values 3 to 7 for i = 0 to 4,
            // regardless of ActiveStrains.
            if (!DataManager.Instance.Data.AccessToStrain)
            {
                DataManager.Instance.Data.AccessToStrain = true;

                for (int i = 0; i < 5; i++)
                {
                    StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                    item.Initialize((Strain)(i + 3), traduction);
                }

                StrainBonusUnlockItem bonus = Instantiate(m_StrainBonusUnlockPrefab, m_Parent);
                bonus.Initialize(StrainBonus.BROKEN_WHEEL, traduction);

                DifficultyUnlockItem diff = Instantiate(m_DifficultyUnlockPrefab, m_Parent);
                diff.Initialize(DIFFICULTY.PAWN, traduction);

                // The item displays PAWN while Rook's flag is set. The difficulty checks below
                // follow the same pattern: they display CurrentDifficulty and set the next tier's
                // flag.
                DataManager.Instance.Data.Difficulty_Rook_Unlocked = true;
                SaveSystem.Save.Store(DataManager.Instance.Data, "SAVE");

                return true;
            }

            // Each check pairs a not-yet-announced flag with an ActiveStrains slot from 3 to 12,
            // so that array needs at least 13 entries. For example, if slot 4 is true and
            // RandomPromotion's flag is false, one RANDOM_PROMOTION item is added and the flag is
            // set, so the same data adds nothing next time. Several checks can fire in one call.
            if (!DataManager.Instance.Data.Strain_BigCrumble_Unlocked && DataManager.Instance.Data.ActiveStrains[3])
            {
                DataManager.Instance.Data.Strain_BigCrumble_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.BIG_CRUMBLE, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_RandomPromotion_Unlocked && DataManager.Instance.Data.ActiveStrains[4])
            {
                DataManager.Instance.Data.Strain_RandomPromotion_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.RANDOM_PROMOTION, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_ModificatorArmy_Unlocked && DataManager.Instance.Data.ActiveStrains[5])
            {
                DataManager.Instance.Data.Strain_ModificatorArmy_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.MODIFICATOR_ARMY, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_HeavyLanding_Unlocked && DataManager.Instance.Data.ActiveStrains[6])
            {
                DataManager.Instance.Data.Strain_HeavyLanding_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.CRUMBLE_STOCK_TO_BOARD, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_DifficultStart_Unlocked && DataManager.Instance.Data.ActiveStrains[7])
            {
                DataManager.Instance.Data.Strain_DifficultStart_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.DIFFICULT_START, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_Locks_Unlocked && DataManager.Instance.Data.ActiveStrains[8])
            {
                DataManager.Instance.Data.Strain_Locks_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.LOCKS, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_CostlyPromotion_Unlocked && DataManager.Instance.Data.ActiveStrains[9])
            {
                DataManager.Instance.Data.Strain_CostlyPromotion_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.COSTLY_PROMOTION, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_QueenArmy_Unlocked && DataManager.Instance.Data.ActiveStrains[10])
            {
                DataManager.Instance.Data.Strain_QueenArmy_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.QUEEN_ARMY, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_NoHero_Unlocked && DataManager.Instance.Data.ActiveStrains[11])
            {
                DataManager.Instance.Data.Strain_NoHero_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.NO_HERO, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Strain_TileExhaust_Unlocked && DataManager.Instance.Data.ActiveStrains[12])
            {
                DataManager.Instance.Data.Strain_TileExhaust_Unlocked = true;
                StrainUnlockItem item = Instantiate(m_StrainUnlockPrefab, m_Parent);
                item.Initialize(Strain.TILE_EXHAUST, traduction);
                hasToSave = true;
            }


            // BONUS

            if (!DataManager.Instance.Data.Bonus_PocketMoney_Unlock && DataManager.Instance.Data.ActiveBonus[0])
            {
                // Bonuses follow the strain pattern with ActiveBonus slots 0 to 2.
                DataManager.Instance.Data.Bonus_PocketMoney_Unlock = true;
                StrainBonusUnlockItem item = Instantiate(m_StrainBonusUnlockPrefab, m_Parent);
                item.Initialize(StrainBonus.POCKET_MONEY, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Bonus_ModifiedTile_Unlock && DataManager.Instance.Data.ActiveBonus[1])
            {
                DataManager.Instance.Data.Bonus_ModifiedTile_Unlock = true;
                StrainBonusUnlockItem item = Instantiate(m_StrainBonusUnlockPrefab, m_Parent);
                item.Initialize(StrainBonus.MODIFIED_TILE, traduction);
                hasToSave = true;
            }
            if (!DataManager.Instance.Data.Bonus_CoolStart_Unlocked && DataManager.Instance.Data.ActiveBonus[2])
            {
                DataManager.Instance.Data.Bonus_CoolStart_Unlocked = true;
                StrainBonusUnlockItem item = Instantiate(m_StrainBonusUnlockPrefab, m_Parent);
                item.Initialize(StrainBonus.COOL_START, traduction);
                hasToSave = true;
            }


            // DIFFICULTY

            if (!DataManager.Instance.Data.Difficulty_Knight_Unlocked && DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.ROOK)
            {
                // Because this is an else-if chain, at most one difficulty item is added per call.
                // For example, if CurrentDifficulty is ROOK and Knight is locked, the item shows
                // ROOK and Knight's flag is set. A CurrentDifficulty of PAWN or KING matches no
                // branch.
                DifficultyUnlockItem item = Instantiate(m_DifficultyUnlockPrefab, m_Parent);
                item.Initialize(DataManager.Instance.Data.CurrentDifficulty, traduction);
                DataManager.Instance.Data.Difficulty_Knight_Unlocked = true;
                hasToSave = true;
            }
            else if (!DataManager.Instance.Data.Difficulty_Bishop_Unlocked && DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.KNIGHT)
            {
                DifficultyUnlockItem item = Instantiate(m_DifficultyUnlockPrefab, m_Parent);
                item.Initialize(DataManager.Instance.Data.CurrentDifficulty, traduction);
                DataManager.Instance.Data.Difficulty_Bishop_Unlocked = true;
                hasToSave = true;
            }
            else if (!DataManager.Instance.Data.Difficulty_Queen_Unlocked && DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.BISHOP)
            {
                DifficultyUnlockItem item = Instantiate(m_DifficultyUnlockPrefab, m_Parent);
                item.Initialize(DataManager.Instance.Data.CurrentDifficulty, traduction);
                DataManager.Instance.Data.Difficulty_Queen_Unlocked = true;
                hasToSave = true;
            }
            else if (!DataManager.Instance.Data.Difficulty_King_Unlocked && DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.QUEEN)
            {
                DifficultyUnlockItem item = Instantiate(m_DifficultyUnlockPrefab, m_Parent);
                item.Initialize(DataManager.Instance.Data.CurrentDifficulty, traduction);
                DataManager.Instance.Data.Difficulty_King_Unlocked = true;
                hasToSave = true;
            }

            if (hasToSave)
            {
                // One store of the whole data object under "SAVE" covers every flag set above.
                SaveSystem.Save.Store(DataManager.Instance.Data, "SAVE");
            }

            return hasToSave;
        }

        /// <summary>
        /// Reads the "strain-unlock" section of the current translation on each enable, so a
        /// language change shows up at the next opening.
        /// </summary>
        private void Traduction()
        {
            JSONNode traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();

            m_TextHeader.text = traduction["strain-unlock"]["header"];
            m_TextExplanation.text = traduction["strain-unlock"]["explanation"];
        }

        /// <summary>
        /// Resets to the hidden pose, then kills running tweens so a Close still in progress stops
        /// moving the panel. The background's alpha is not reset and only fades toward 0.6 from 1.0
        /// s to 1.4 s. The container slides in with overshoot from 1.4 s to 2.05 s, and the buttons
        /// grow from 2.5 s, once the panel has settled.
        /// </summary>
        private void Appear()
        {
            m_ButtonContainer.localScale = Vector3.zero;
            m_Container.localPosition = m_HiddenPlace.localPosition;

            m_ButtonContainer.DOKill();
            m_Container.DOKill();
            m_Background.DOKill();
            m_Background.DOFade(0.6f, 0.4f)
                .SetDelay(1f);
            m_Container.DOLocalMove(m_PlaceToReach.localPosition, 0.65f)
                .SetEase(Ease.OutBack)
                .SetDelay(1.4f);
            m_ButtonContainer.DOScale(Vector3.one, 0.65f)
                .SetEase(Ease.OutBack)
                .SetDelay(2.5f);
        }

        /// <summary>
        /// Runs on a 0.7 s timeline. The buttons shrink from 0 to 0.2 s, the container slides back
        /// from 0.2 to 0.45 s, and the background fades from 0.45 to 0.65 s. Deactivation comes at
        /// 0.7 s, after all three finish.
        /// </summary>
        public void Close()
        {
            m_ButtonContainer.DOKill();

            m_ButtonContainer.DOScale(Vector3.zero, 0.2f);
            m_Container.DOLocalMove(m_HiddenPlace.localPosition, 0.25f)
                .SetEase(Ease.OutBack)
                .SetDelay(0.2f);
            m_Background.DOFade(0f, 0.2f)
                .SetDelay(0.45f);

            StartCoroutine(CO_Close(0.7f));
        }

        /// <summary>
        /// StartCoroutine needs this object to be active, so Close must be called while the panel
        /// is shown.
        /// </summary>
        private IEnumerator CO_Close(float delay)
        {
            yield return new WaitForSeconds(delay);

            this.gameObject.SetActive(false);
        }
    }
}
