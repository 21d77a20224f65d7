/*
 * Tracks which medals each gambit has earned, stored as bit flags in the saved data's GambitMedals
 * list. Each gambit ID has one entry, found by a linear search. Writes merge flags with bitwise
 * OR, so medals only accumulate. Queries read those flags back, and difficulties map either to a
 * medal flag or to a sprite.
 */
using Sytavio.Core;
using Sytavio.SaveSystem;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitMedalManager : SingletonMonoBehaviour<GambitMedalManager>
    {
        [SerializeField] private SerializableDictionary<DIFFICULTY, Sprite> m_MedalSpritePerDifficulty;

        /// <summary>
        /// Maps each named difficulty to its one matching medal flag; any other value yields NONE.
        /// </summary>
        private GambitMedal DifficultyToSingleMedal(DIFFICULTY difficulty)
        {
            switch (difficulty)
            {
                case DIFFICULTY.PAWN:   return GambitMedal.PAWN;
                case DIFFICULTY.ROOK:   return GambitMedal.ROOK;
                case DIFFICULTY.KNIGHT: return GambitMedal.KNIGHT;
                case DIFFICULTY.BISHOP: return GambitMedal.BISHOP;
                case DIFFICULTY.QUEEN:  return GambitMedal.QUEEN;
                case DIFFICULTY.KING:   return GambitMedal.KING;
                default:                return GambitMedal.NONE;
            }
        }

        /// <summary>
        /// Returns the flags of the first entry with this ID, or NONE when the gambit has no entry.
        /// </summary>
        public GambitMedal GetMedals(string gambitID)
        {
            foreach (GambitMedalEntry entry in DataManager.Instance.Data.GambitMedals)
                if (entry.GambitID == gambitID)
                    return entry.Medals;

            return GambitMedal.NONE;
        }

        public void SetMedals(string gambitID, GambitMedal newMedals)
        {
            Data data = DataManager.Instance.Data;

            for (int i = 0; i < data.GambitMedals.Count; i++)
            {
                if (data.GambitMedals[i].GambitID == gambitID)
                {
                    // OR keeps earlier medals: a stored ROOK plus a new KNIGHT leaves both set,
                    // and passing a flag that is already set changes nothing.
                    GambitMedal merged = data.GambitMedals[i].Medals | newMedals;
                    // The merged result is written back as a new entry in the same slot rather
                    // than by changing the entry that was read.
                    data.GambitMedals[i] = new GambitMedalEntry { GambitID = gambitID, Medals = merged };
                    return;
                }
            }

            // No entry exists yet, so the first call for a gambit appends one with exactly the
            // given flags.
            data.GambitMedals.Add(new GambitMedalEntry { GambitID = gambitID, Medals = newMedals });
        }

        /// <summary>
        /// True as soon as an entry exists for the ID, whatever flags it holds.
        /// </summary>
        public bool HasAnyMedal(string gambitID)
        {
            foreach (GambitMedalEntry entry in DataManager.Instance.Data.GambitMedals)
                if (entry.GambitID == gambitID)
                    return true;

            return false;
        }

        private GambitMedal DifficultyToCumulativeMedal(DIFFICULTY difficulty)
        {
            int index = (int)difficulty;
            // Sets every bit from 0 up to the difficulty's index: index 2 gives (1 << 3) - 1 = 7,
            // binary 111.
            return (GambitMedal)((1 << (index + 1)) - 1);
        }

        public bool HasGambitMedal(string gambitID, DIFFICULTY difficulty)
        {
            foreach (GambitMedalEntry entry in DataManager.Instance.Data.GambitMedals)
            {
                if (entry.GambitID == gambitID)
                {
                    GambitMedal required = DifficultyToSingleMedal(difficulty);
                    // Tests only the single flag for this difficulty, not the flags of lower
                    // difficulties.
                    return (entry.Medals & required) != 0;
                }
            }

            return false;
        }

        public Sprite GetMedal(DIFFICULTY difficulty)
        {
            // Looks up the sprite assigned in the inspector for this difficulty.
            return m_MedalSpritePerDifficulty[difficulty];
        }
    }
}
