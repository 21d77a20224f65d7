/*
 * Builds the run's sequence of thirty waves, five slots per round, by drawing one alternative per
 * step from WaveContainer's pools and copying it. Round one comes from the tutorial pools until
 * ChessDataManager reports the tutorial done. While temporary strains are active, each copied wave
 * is edited to contain a queen or a piece modifier. After building, SaveManager is told to record
 * the order and reset its count; LoadWaves instead takes the array from saved data.
 */
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;

using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class WaveManager : SingletonMonoBehaviour<WaveManager>
    {
        /// <summary>
        /// INFOS
        /// 0..4 => Round 1
        /// 5..9 => Round 2
        /// 10..14 => Round 3
        /// 15..19 => Round 4
        /// 20..24 => Round 5
        /// 25..29 => Round 6
        /// </summary>

        [SerializeField] private Waves[] m_CurrentWaves = new Waves[30];

        /// <summary>
        /// This returns the array itself, so changes made through it show up here.
        /// </summary>
        public Waves[] Waves => m_CurrentWaves;




        public void CreateWaves()
        {
            // Starting from a fresh array means no slot from an earlier run survives into this
            // one.
            m_CurrentWaves = new Waves[30];

            if (SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialDonePlaytest == false)
            {
                FillWave(SingletonMonoBehaviour<WaveContainer>.Instance.GetTutorialWaves(), 0);
            }
            else
            {
                FillWave(SingletonMonoBehaviour<WaveContainer>.Instance.Round_1, 0);
            }

            FillWave(SingletonMonoBehaviour<WaveContainer>.Instance.Round_2, 5);
            FillWave(SingletonMonoBehaviour<WaveContainer>.Instance.Round_3, 10);
            FillWave(SingletonMonoBehaviour<WaveContainer>.Instance.Round_4, 15);
            FillWave(SingletonMonoBehaviour<WaveContainer>.Instance.Round_5, 20);
            FillWave(SingletonMonoBehaviour<WaveContainer>.Instance.Round_6, 25);

            SingletonMonoBehaviour<SaveManager>.Instance.RegisterWaveOrder();
            SingletonMonoBehaviour<SaveManager>.Instance.ResetWaveCount();
        }

        private void FillWave(List<Waves[]> possibleWaves, int indexToStart)
        {
            int indexInRound = 0;

            // This writes slots indexToStart up to indexToStart + StepPerRound. With five steps
            // per round, the offsets 0, 5 … 25 fill all thirty slots without overlap, and
            // possibleWaves must hold at least that many pools.
            for (int i = indexToStart; i < indexToStart + SingletonMonoBehaviour<Library>.Instance.StepPerRound; i++)
            {
                // Random draws go through ChessDataManager with a string key rather than calling
                // Random directly.
                Waves w = possibleWaves[indexInRound][SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("WAVE_MANAGER", 0, possibleWaves[indexInRound].Length)];
                // Cloning gives this slot its own arrays, so the strain edits below don't write
                // into the container's pools that later runs draw from.
                m_CurrentWaves[i] = CloneWave(w);
                indexInRound++;

                if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryStrain[(int)Strain.QUEEN_ARMY] == true)
                {
                    bool queenFounded = false;
                    foreach (PieceType p in m_CurrentWaves[i].Pieces)
                    {
                        if (p == PieceType.QUEEN)
                        {
                            queenFounded = true;
                        }
                    }

                    if (queenFounded == false)
                    {
                        // A wave without a queen gets one randomly chosen piece turned into a
                        // queen.
                        m_CurrentWaves[i].Pieces[SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("WAVE_MANAGER_QUEEN_DETECTED", 0, m_CurrentWaves[i].Pieces.Length)] = PieceType.QUEEN;

                    }
                }

                if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryStrain[(int)Strain.MODIFICATOR_ARMY])
                {
                    bool modifierFounded = false;
                    foreach (PieceState p in m_CurrentWaves[i].State)
                    {
                        // Any state other than BOSS and NONE counts as a modifier already present.
                        if (p != PieceState.BOSS && p != PieceState.NONE)
                        {
                            modifierFounded = true;
                        }
                    }

                    if (modifierFounded == false)
                    {
                        PieceState state = (PieceState)SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("WAVE_MANAGER_MODIFICATOR_DETECTED_2", 2, 5);
                        int index = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("WAVE_MANAGER_MODIFICATOR_DETECTED_RANDOM", 0, m_CurrentWaves[i].State.Length);
                        // The slot is redrawn until it isn't a boss.
                        while (m_CurrentWaves[i].State[index] == PieceState.BOSS)
                        {
                            index = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("WAVE_MANAGER_MODIFICATOR_DETECTED_RANDOM_2", 0, m_CurrentWaves[i].State.Length);
                        }

                        // State and slot are redrawn together while they would make a magician
                        // queen or land on a boss; only then is the state written.
                        while ((m_CurrentWaves[i].Pieces[index] == PieceType.QUEEN && state == PieceState.MAGICIAN) || m_CurrentWaves[i].State[index] == PieceState.BOSS)
                        {
                            state = (PieceState)SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("WAVE_MANAGER_MODIFICATOR_DETECTED_MAGICIAN_NO_QUEEN", 2, 5);
                            index = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("WAVE_MANAGER_MODIFICATOR_DETECTED_MAGICIAN_NO_QUEEN_RANDOM", 0, m_CurrentWaves[i].State.Length);
                        }


                        m_CurrentWaves[i].State[index] = state;
                    }
                }
            }
        }
        

        private Waves CloneWave(Waves original)
        {
            return new Waves()
            {
                Pieces = (PieceType[])original.Pieces.Clone(),
                State = (PieceState[])original.State.Clone(),
                Position = (Vector2Int[])original.Position.Clone()
            };
        }

        public void LoadWaves()
        {
            // The saved array is adopted directly, with no cloning or strain edits.
            m_CurrentWaves = DataManager.Instance.Data.Waves;
        }
    }
}
