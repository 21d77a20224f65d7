/*
 * Drives one gambit icon in the library grid. Initialize paints it from a gambit asset and from
 * the saved unlock, new-unlock and medal data. Show and Hide toggle a hover state that scales the
 * icon, turns on the wiggle that Update reads, and opens or closes the shared info panel.
 * Initialize must run before Show, because Show reads m_Info and m_Unlock, which Initialize sets.
 * Show also removes the gambit from the saved new-unlock list, so the exclamation mark appears
 * only until the first hover. All DOTween tweens use unscaled time, so they keep running while
 * Time.timeScale is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using Sytavio.Module.Audio;
using Sytavio.Core;
using DG.Tweening;
using Sytavio.Audio;

using Sequence = DG.Tweening.Sequence;

namespace Sytavio.CHE
{
    public class GambitLibraryIconBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Set by Show and cleared by Hide; Update wiggles the icon only while it is true.
        /// </summary>
        [SerializeField] bool m_MouseOver = false;
        [SerializeField] Image m_Container;
        [SerializeField] Color m_DefaultColor = Color.red;
        [SerializeField] Color m_DiscordColor = Color.gray;
        [SerializeField] Color m_LockedGambit = Color.gray;
        [SerializeField] Image m_Halo;
        [SerializeField] Image m_GambitIcon;
        [SerializeField] Transform m_PlaceToDisplayInfo;
        [SerializeField] GameObject m_Lock;
        [SerializeField] GameObject m_ExclamativePoint;

        [SerializeField] SO_Gambit m_Info;
        [SerializeField] GambitInfoCollection m_InfoCollection;

        [Header("MEDAL")]
        [SerializeField] Image[] m_MedalSprite;
        [SerializeField] GameObject m_Medal;
        [SerializeField] Color m_DisableMedalColor = Color.gray;

        /// <summary>
        /// Holds the result of the unlock check made in Initialize; Show passes it to the info
        /// panel, and the medal fallback branch reads it.
        /// </summary>
        bool m_Unlock = false;
        /// <summary>
        /// True when the saved new-unlock list holds this gambit's ID at Initialize; the first Show
        /// call clears it.
        /// </summary>
        bool m_ExclamativePointDisplayed;
        /// <summary>
        /// The looping wiggle of the exclamation mark, kept so it can be killed before a new one
        /// starts or when the mark is not shown.
        /// </summary>
        Sequence m_Sequence;

        public void Initialize(SO_Gambit info)
        {
            // The container color is chosen first: the "discord" ID gets its own color whatever
            // its unlock state, while the icon tint and lock below still follow the unlock check.
            if (info.ID.Equals("discord"))
            {
                m_Container.color = m_DiscordColor;
            }
            else if (!GambitUnlockManager.Instance.IsUnlocked(info.ID))
            {
                m_Container.color = m_LockedGambit;
                // The medal chain at the end of this method sets the medal's final visibility, so
                // this hide can be overridden there.
                m_Medal.SetActive(false);
            }
            else
            {
                m_Container.color = m_DefaultColor;
            }
            // Stops any pop-in or shrink tween left on the mark by an earlier Initialize or Show
            // call.
            m_ExclamativePoint.transform.DOKill();

            // Turns back on the three images that DoNotShow disables, so a hidden icon becomes
            // visible again.
            m_Container.enabled = true;
            m_Halo.enabled = true;
            m_GambitIcon.enabled = true;

            m_Info = info;
            var color = Library.Instance.ColorPerRarity[m_Info.Rarity].MainColor;
            // The halo takes the rarity's main color with its alpha forced to 0.4.
            color.a = 0.4f;
            m_Halo.color = color;
            m_ExclamativePointDisplayed = DataManager.Instance.Data.NewUnlocked.Contains(info.ID);

            m_GambitIcon.sprite = m_Info.GambitVisual;
            if (GambitUnlockManager.Instance.IsUnlocked(info.ID))
            {
                m_GambitIcon.color = Color.white;
                m_Lock.SetActive(false);

                m_Unlock = true;
            }
            else
            {
                // A locked gambit shows its visual tinted black, with the lock object on top.
                m_GambitIcon.color = Color.black;
                m_Lock.SetActive(true);

                m_Unlock = false;
            }
            m_ExclamativePoint.SetActive(m_ExclamativePointDisplayed);
            // When the ID is in the new-unlock list, the mark pops in and wiggles.
            if (m_ExclamativePointDisplayed)
            {
                m_ExclamativePoint.SetActive(true);
                PlayExclamationAnimation();
            }
            else
            {
                // With no mark, this stops any looping wiggle left from an earlier call.
                if (m_Sequence != null)
                {
                    m_Sequence.Kill();
                }
                m_ExclamativePoint.SetActive(false);
            }

            // Medal tiers are tested from highest to lowest, and only the first match applies. The
            // held tier and every tier below it take their Library colors, and tiers above take
            // m_DisableMedalColor. Slots run from pawn at index 0 to king at index 5, so
            // m_MedalSprite needs at least six entries. For example, a BISHOP medal colors indices
            // 0 to 3 and greys out 4 and 5.
            if (GambitMedalManager.Instance.HasGambitMedal(info.ID, DIFFICULTY.KING))
            {
                m_Medal.SetActive(true);
                // Color medal
                m_MedalSprite[5].color = Library.Instance.KingColor;
                m_MedalSprite[4].color = Library.Instance.QueenColor;
                m_MedalSprite[3].color = Library.Instance.BishopColor;
                m_MedalSprite[2].color = Library.Instance.KnightColor;
                m_MedalSprite[1].color = Library.Instance.RookColor;
                m_MedalSprite[0].color = Library.Instance.PawnColor;
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(info.ID, DIFFICULTY.QUEEN))
            {
                m_Medal.SetActive(true);
                // Disable medal
                m_MedalSprite[5].color = m_DisableMedalColor;

                // Color medal
                m_MedalSprite[4].color = Library.Instance.QueenColor;
                m_MedalSprite[3].color = Library.Instance.BishopColor;
                m_MedalSprite[2].color = Library.Instance.KnightColor;
                m_MedalSprite[1].color = Library.Instance.RookColor;
                m_MedalSprite[0].color = Library.Instance.PawnColor;
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(info.ID, DIFFICULTY.BISHOP))
            {
                m_Medal.SetActive(true);
                // Disable medal
                m_MedalSprite[5].color = m_DisableMedalColor;
                m_MedalSprite[4].color = m_DisableMedalColor;

                // Color medal
                m_MedalSprite[3].color = Library.Instance.BishopColor;
                m_MedalSprite[2].color = Library.Instance.KnightColor;
                m_MedalSprite[1].color = Library.Instance.RookColor;
                m_MedalSprite[0].color = Library.Instance.PawnColor;
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(info.ID, DIFFICULTY.KNIGHT))
            {
                m_Medal.SetActive(true);
                // Disable medal
                m_MedalSprite[5].color = m_DisableMedalColor;
                m_MedalSprite[4].color = m_DisableMedalColor;
                m_MedalSprite[3].color = m_DisableMedalColor;

                // Color medal
                m_MedalSprite[2].color = Library.Instance.KnightColor;
                m_MedalSprite[1].color = Library.Instance.RookColor;
                m_MedalSprite[0].color = Library.Instance.PawnColor;
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(info.ID, DIFFICULTY.ROOK))
            {
                m_Medal.SetActive(true);
                // Disable medal
                m_MedalSprite[5].color = m_DisableMedalColor;
                m_MedalSprite[4].color = m_DisableMedalColor;
                m_MedalSprite[3].color = m_DisableMedalColor;
                m_MedalSprite[2].color = m_DisableMedalColor;

                // Color medal
                m_MedalSprite[1].color = Library.Instance.RookColor;
                m_MedalSprite[0].color = Library.Instance.PawnColor;
            }
            else if (GambitMedalManager.Instance.HasGambitMedal(info.ID, DIFFICULTY.PAWN))
            {
                m_Medal.SetActive(true);
                // Disable medal
                m_MedalSprite[5].color = m_DisableMedalColor;
                m_MedalSprite[4].color = m_DisableMedalColor;
                m_MedalSprite[3].color = m_DisableMedalColor;
                m_MedalSprite[2].color = m_DisableMedalColor;
                m_MedalSprite[1].color = m_DisableMedalColor;

                // Color medal
                m_MedalSprite[0].color = Library.Instance.PawnColor;
            }
            else if (m_Unlock && DataManager.Instance.Data.MaxDifficultyReached > -2)
            {
                // With no medal held, an unlocked gambit shows all six slots greyed out when
                // MaxDifficultyReached is above -2; in every other case the final else hides the
                // medal.
                m_Medal.SetActive(true);
                // Disable medal
                m_MedalSprite[5].color = m_DisableMedalColor;
                m_MedalSprite[4].color = m_DisableMedalColor;
                m_MedalSprite[3].color = m_DisableMedalColor;
                m_MedalSprite[2].color = m_DisableMedalColor;
                m_MedalSprite[1].color = m_DisableMedalColor;
                m_MedalSprite[0].color = m_DisableMedalColor;
            }
            else
            {
                m_Medal.SetActive(false);
            }
        }

        /// <summary>
        /// Disables only the container, halo and icon images; the lock, medal and exclamation
        /// objects keep their state until the next Initialize.
        /// </summary>
        public void DoNotShow()
        {
            m_Container.enabled = false;
            m_Halo.enabled = false;
            m_GambitIcon.enabled = false;
        }

        private void Update()
        {
            if (m_MouseOver)
            {
                // Rocks the icon between -5 and +5 degrees using scaled game time. PingPong climbs
                // from 0 to 10 and back over two seconds. For example, Time.time 0.3 gives 3 - 5 =
                // -2 degrees, and Time.time 1.4 gives 6 - 5 = 1 degree.
                m_GambitIcon.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.PingPong(Time.time * 10.0f, 10.0f) - 5.0f);
            }
            else
            {
                m_GambitIcon.transform.rotation = Quaternion.identity;
            }
        }

        public void Show()
        {
            // The first hover consumes the new-unlock mark. The ID leaves the saved list, so later
            // Initialize calls skip the mark, and DOKill(true) completes any pop-in before the
            // mark shrinks to zero in 0.25 s.
            if (m_ExclamativePointDisplayed)
            {
                m_ExclamativePointDisplayed = false;
                DataManager.Instance.Data.NewUnlocked.Remove(m_Info.ID);

                m_ExclamativePoint.transform.DOKill(true);
                m_ExclamativePoint.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).SetUpdate(true);
            }

            m_MouseOver = true;
            // The third argument is a random value between 1.0 and 1.1, picked again on every
            // hover.
            AudioManager.Play(AudioEvents.UI_MouseOver, false, Random.Range(1.0f, 1.1f));

            // Grows the whole icon to 105% in 0.2 s with an overshoot ease; Hide tweens it back to
            // 1.
            transform.DOScale(Vector3.one * 1.05f, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
            // The panel is filled with this gambit and anchored at m_PlaceToDisplayInfo before it
            // is shown; the unlock flag goes to both calls.
            m_InfoCollection.Initialize(m_Info, m_PlaceToDisplayInfo, m_Unlock);
            m_InfoCollection.Show(m_Unlock);
        }

        public void Hide()
        {
            // Clearing the flag makes the next Update reset the icon's rotation to identity.
            m_MouseOver = false;

            transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetUpdate(true); ;
            m_InfoCollection.Hide();
        }

        /// <summary>
        /// Pops the mark in, then loops a wiggle. The mark scales from 0 to 1 in 0.35 s after a 0.4
        /// s delay. The sequence rotates it to 12, -12 and 0 degrees in 0.12 s each, then waits 0.6
        /// s, giving a 0.96 s cycle that SetLoops(-1) repeats forever.
        /// </summary>
        void PlayExclamationAnimation()
        {
            var exclmaPTrans = m_ExclamativePoint.transform;
            // Earlier tweens are completed first and scale and rotation are then reset, so every
            // call starts from the same pose.
            exclmaPTrans.DOKill(true);
            exclmaPTrans.localScale = Vector3.zero;
            exclmaPTrans.localRotation = Quaternion.identity;

            exclmaPTrans.DOScale(Vector3.one, 0.35f).SetUpdate(true).SetEase(Ease.OutBack).SetDelay(0.4f);

            // Only one loop is kept; the older one is killed so two sequences never rotate the
            // same transform.
            if (m_Sequence != null)
            {
                m_Sequence.Kill();
            }

            m_Sequence = DOTween.Sequence();
            m_Sequence.Append(exclmaPTrans.DORotate(new Vector3(0.0f, 0.0f, 12f), 0.12f).SetUpdate(true).SetEase(Ease.OutQuad));
            m_Sequence.Append(exclmaPTrans.DORotate(new Vector3(0.0f, 0.0f, -12f), 0.12f).SetUpdate(true).SetEase(Ease.OutQuad));
            m_Sequence.Append(exclmaPTrans.DORotate(new Vector3(0.0f, 0.0f, 0.0f), 0.12f).SetUpdate(true).SetEase(Ease.OutQuad));
            m_Sequence.AppendInterval(0.6f);
            m_Sequence.SetLoops(-1);
        }
    }
}
