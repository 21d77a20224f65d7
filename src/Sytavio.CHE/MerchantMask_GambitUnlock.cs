/*
 * Shows a clickable gambit offer, with rotating god rays, that may appear after a reroll. OnEnable
 * resets it to hidden and non-interactable. ShowGambit, hooked to ChessDataManager's OnReroll, may
 * slide the offer into place and fade the rays in. Update spins the rays every frame, and
 * CheckIfUnlock, called on click, runs the inherited Unlock. m_Displayed keeps the offer to one
 * showing per enable.
 */
using Sytavio.Core;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class MerchantMask_GambitUnlock : BaseGambitUnlocker
    {
        /// <summary>
        /// Degrees per second about the forward axis. The sign sets the spin direction.
        /// </summary>
        [SerializeField]
        private float m_GodRaysSpeed = -25f;

        [SerializeField]
        private Transform m_GodRays;

        [SerializeField]
        private Transform m_Gambit;

        [SerializeField]
        private Transform m_DefaultPlace;

        [SerializeField]
        private Image m_GodRaysImage;

        [SerializeField]
        private Transform m_PlaceToReach;

        /// <summary>
        /// Set when the offer is shown and cleared in OnEnable, so OnEnable overwrites any value
        /// set in the inspector.
        /// </summary>
        [SerializeField]
        private bool m_Displayed;

        [SerializeField]
        private Selectable m_Selectable;

        protected override void SubscribeToEvent()
        {
            ChessDataManager.Instance.OnReroll += ShowGambit;
        }

        protected override void UnSubscribeToEvent()
        {
            if(ChessDataManager.Instance)
                ChessDataManager.Instance.OnReroll -= ShowGambit;
        }

        private void OnEnable()
        {
            m_Displayed = false;

            // Tweens are killed before the values are reset, so a running fade or move cannot
            // overwrite the reset.
            m_GodRaysImage.DOKill();
            m_GodRaysImage.color = new Color(1f, 1f, 1f, 0f);

            m_Gambit.DOKill();
            m_Gambit.localPosition = m_DefaultPlace.localPosition;
            m_Selectable.interactable = false;
        }

        /// <summary>
        /// On each reroll, from wave 6 on, there is a chance for it to be displayed
        /// </summary>
        private void ShowGambit()
        {
            // The offer stays hidden until the playtest tutorial flag is set, before wave 6, and
            // after it has been displayed once.
            if (!DataManager.Instance.Data.TutorialDone_Playtest)
                return;

            if (ChessDataManager.Instance.CurrentWave < 6)
                return;

            if (m_Displayed)
                return;

            // Random.Range with ints excludes the upper bound, so value is 0 to 5 and only 4 or 5
            // pass: a 2 in 6 chance per reroll.
            int value = UnityEngine.Random.Range(0, 6);
            if (value < 4)
                return;

            m_Displayed = true;
            // Moves the offer to m_PlaceToReach over 0.4 seconds with overshoot while the rays
            // fade to 0.4 alpha. The offer becomes clickable only here.
            m_Gambit.DOLocalMove(m_PlaceToReach.localPosition, 0.4f).SetEase(Ease.OutBack);
            m_GodRaysImage.DOFade(0.4f, 0.4f);
            m_Selectable.interactable = true;
        }

        private void Update()
        {
            m_GodRays.Rotate(Vector3.forward * Time.deltaTime * m_GodRaysSpeed);
        }

        /// <summary>
        /// On click
        /// </summary>
        public void CheckIfUnlock()
        {
            Unlock();
        }
    }
}
