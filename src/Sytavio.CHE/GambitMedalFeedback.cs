/*
 * Shows a gambit's medal progress as six tinted medal images and makes the medals still to be
 * earned pulse. Initialize is the entry point. It first kills any running medal tweens, then tints
 * every tier up to the highest medal the GambitMedalManager reports for the gambit. Then, outside
 * custom difficulty and only for gambits listed in GambitUsedToWinABoss, it starts looping fade
 * and scale tweens on the medals between that highest medal and the current difficulty. These
 * endless tweens are stopped again by the next Initialize and by OnDestroy.
 */
using System;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class GambitMedalFeedback : MonoBehaviour
    {
        /// <summary>
        /// Tinted directly by SetupOwnedMedals. A medal above the highest owned tier is never given
        /// a color there, so it keeps whatever color it already has.
        /// </summary>
        [SerializeField] Image m_PawnMedal;
        [SerializeField] Image m_RookMedal;
        [SerializeField] Image m_KnightMedal;
        [SerializeField] Image m_BishopMedal;
        [SerializeField] Image m_QueenMedal;
        [SerializeField] Image m_KingMedal;
        /// <summary>
        /// Keyed by tier. HandleBlinkFeedback picks the medals to pulse from this map, and tween
        /// cleanup only reaches images listed here, so each tier that can blink needs an entry.
        /// </summary>
        [SerializeField] SerializableDictionary<DIFFICULTY, Image> m_MedalMap;


        void OnDestroy()
        {
            // Both the image and its transform are killed because Blink's fade targets the image
            // and its scale tween targets the transform.
            foreach (var medal in m_MedalMap.Values)
            {
                medal.DOKill();
                medal.transform.DOKill();
            }

        }


        public void Initialize(SO_Gambit gambit)
        {
            // Clears the loops left by an earlier call, so initializing the widget again does not
            // stack a second pulse on the same medal.
            foreach (var medal in m_MedalMap.Values)
            {
                medal.DOKill();
                medal.transform.DOKill();
            }

            SetupOwnedMedals(gambit);
            HandleBlinkFeedback(gambit);

            if (DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.CUSTOM)
                return;

            if (!DataManager.Instance.Data.GambitUsedToWinABoss.Contains(gambit.ID))
                return;

            switch (DataManager.Instance.Data.CurrentDifficulty)
            {
                case DIFFICULTY.PAWN:
                    break;
                case DIFFICULTY.ROOK:
                    break;
                case DIFFICULTY.KNIGHT:
                    break;
                case DIFFICULTY.BISHOP:
                    break;
                case DIFFICULTY.QUEEN:
                    break;
                case DIFFICULTY.KING:
                    break;

            }
        }

        private void SetupOwnedMedals(SO_Gambit gambit)
        {
            // Checks from KING downward and stops at the first owned tier, which tints that medal
            // and every lower one. For example, owning BISHOP but not QUEEN or KING tints Pawn,
            // Rook, Knight and Bishop, whether or not the lower medals are recorded individually.
            if(SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambit.ID, DIFFICULTY.KING))
            {
                m_PawnMedal.color = SingletonMonoBehaviour<Library>.Instance.PawnColor;
                m_RookMedal.color = SingletonMonoBehaviour<Library>.Instance.RookColor;
                m_KnightMedal.color = SingletonMonoBehaviour<Library>.Instance.KnightColor;
                m_BishopMedal.color = SingletonMonoBehaviour<Library>.Instance.BishopColor;
                m_QueenMedal.color = SingletonMonoBehaviour<Library>.Instance.QueenColor;
                m_KingMedal.color = SingletonMonoBehaviour<Library>.Instance.KingColor;
            }
            else if(SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambit.ID, DIFFICULTY.QUEEN))
            {
                m_PawnMedal.color = SingletonMonoBehaviour<Library>.Instance.PawnColor;
                m_RookMedal.color = SingletonMonoBehaviour<Library>.Instance.RookColor;
                m_KnightMedal.color = SingletonMonoBehaviour<Library>.Instance.KnightColor;
                m_BishopMedal.color = SingletonMonoBehaviour<Library>.Instance.BishopColor;
                m_QueenMedal.color = SingletonMonoBehaviour<Library>.Instance.QueenColor;
            }
            else if(SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambit.ID, DIFFICULTY.BISHOP))
            {
                m_PawnMedal.color = SingletonMonoBehaviour<Library>.Instance.PawnColor;
                m_RookMedal.color = SingletonMonoBehaviour<Library>.Instance.RookColor;
                m_KnightMedal.color = SingletonMonoBehaviour<Library>.Instance.KnightColor;
                m_BishopMedal.color = SingletonMonoBehaviour<Library>.Instance.BishopColor;

            }
            else if(SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambit.ID, DIFFICULTY.KNIGHT))
            {
                m_PawnMedal.color = SingletonMonoBehaviour<Library>.Instance.PawnColor;
                m_RookMedal.color = SingletonMonoBehaviour<Library>.Instance.RookColor;
                m_KnightMedal.color = SingletonMonoBehaviour<Library>.Instance.KnightColor;
            }
            else if(SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambit.ID, DIFFICULTY.ROOK))
            {
                m_PawnMedal.color = SingletonMonoBehaviour<Library>.Instance.PawnColor;
                m_RookMedal.color = SingletonMonoBehaviour<Library>.Instance.RookColor;
            }
            else if(SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambit.ID, DIFFICULTY.PAWN))
            {
                m_PawnMedal.color = SingletonMonoBehaviour<Library>.Instance.PawnColor;
            }
        }

        private void HandleBlinkFeedback(SO_Gambit gambit)
        {
            var data = DataManager.Instance.Data;

            if (data.CurrentDifficulty == DIFFICULTY.CUSTOM)
                return;

            if (!data.GambitUsedToWinABoss.Contains(gambit.ID))
                return;


            DIFFICULTY currentDifficulty = data.CurrentDifficulty;

            // Indices 0 to 5 are cast straight to DIFFICULTY, in the same Pawn-to-King order as
            // the color switch. Example: with highest owned ROOK (1) and current difficulty QUEEN
            // (4), indices 0 and 1 are skipped, 2, 3 and 4 pulse, and the loop breaks at 5.
            for (int i = 0; i < 6; i++)
            {
                if (i > (int)currentDifficulty)
                    break;

                // When no medal is owned this returns CUSTOM, so the comparison below uses
                // CUSTOM's integer value.
                DIFFICULTY highestObtainedMedal = GetHighestMedal(gambit.ID);
                if (i > (int)highestObtainedMedal)
                {
                    Image medalToBlink = m_MedalMap[(DIFFICULTY)i];
                    // A pulsing medal gets its full tier color even though that tier is not owned.
                    switch (i)
                    {
                        case 0: medalToBlink.color = SingletonMonoBehaviour<Library>.Instance.PawnColor; break;
                        case 1: medalToBlink.color = SingletonMonoBehaviour<Library>.Instance.RookColor; break;
                        case 2: medalToBlink.color = SingletonMonoBehaviour<Library>.Instance.KnightColor; break;
                        case 3: medalToBlink.color = SingletonMonoBehaviour<Library>.Instance.BishopColor; break;
                        case 4: medalToBlink.color = SingletonMonoBehaviour<Library>.Instance.QueenColor; break;
                        case 5: medalToBlink.color = SingletonMonoBehaviour<Library>.Instance.KingColor; break;
                    }

                    Blink(medalToBlink);

                }

            }
        }

        private DIFFICULTY GetHighestMedal(string gambitId)
        {
            // Scans from index 5 (KING) down, so the first hit is the highest tier.
            for( int i = 5; i >= 0; i--)
            {
                if(SingletonMonoBehaviour<GambitMedalManager>.Instance.HasGambitMedal(gambitId, (DIFFICULTY)i))
                    return (DIFFICULTY)i;
            }
            return DIFFICULTY.CUSTOM;
        }

        private void Blink(Image img)
        {
            // Fades alpha to 0.2 and back every 0.5 s, and scales to 1.5 in a loop that starts 0.5
            // s later, so the two pulses are offset. Loops of -1 never end, which is why
            // Initialize and OnDestroy call DOKill on these tweens.
            img.DOFade(0.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetId(img);
            img.transform.DOScale(1.5f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetDelay(0.5f).SetEase(Ease.InOutSine).SetId(img);
        }
    }

}
