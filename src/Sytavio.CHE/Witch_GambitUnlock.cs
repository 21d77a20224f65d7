/*
 * Reveals a gambit after settings changes, with a chance that rises on each counted change, then
 * unlocks it on request. OnEnable resets the reveal state. Show runs on each settings change and
 * animates the gambit and the god rays into view. CheckIfUnlock unlocks only after a reveal, and
 * only once TutorialDone_Playtest is set.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Witch_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private float m_GodRaysSpeed = -25;

        [SerializeField] private Transform m_GodRays;

        [SerializeField] private Transform m_Gambit;

        [SerializeField] private Transform m_DefaultPlace;

        [SerializeField] private Image m_GodRaysImage;

        [SerializeField] private Transform m_PlaceToReach;

        [SerializeField] private SettingsCanvas m_CanvasSettings;

        [SerializeField] private RewiredSelectable m_Selectable;

        private int m_Chance = -1;
        private bool m_Showed;

        private void OnEnable()
        {
            // Running tweens are killed first so that an earlier reveal cannot override the reset
            // alpha and position.
            m_GodRaysImage.DOKill();
            m_GodRaysImage.color = new Color(1f, 1f, 1f, 0);

            m_Gambit.DOKill();
            m_Gambit.localPosition = m_DefaultPlace.localPosition;

            m_Chance = -1;
            m_Showed = false;
            m_Selectable.enabled = false;
        }

        protected override void SubscribeToEvent()
        {
            m_CanvasSettings.OnModifySettings += Show;
        }

        private void Show()
        {
            if (m_Showed)
                return;

            // Changes made before the tutorial flag is set return before m_Chance increments, so
            // they do not raise the odds.
            if (!DataManager.Instance.Data.TutorialDone_Playtest)
                return;

            m_Chance++;

            // Integer Random.Range excludes 6, so the draw lies in m_Chance..5 and only 5 reveals.
            // The first counted change reveals with a 1 in 6 chance, the second 1 in 5, and the
            // sixth always reveals.
            if (Random.Range(m_Chance, 6) < 5)
                return;

            m_Showed = true;
            // The selectable is enabled only when the 2 s delay and the 0.4 s move have finished,
            // so the gambit cannot be selected before it arrives.
            m_Gambit.DOLocalMove(m_PlaceToReach.localPosition, 0.4f).SetEase(Ease.OutBack).SetDelay(2).onComplete += () => m_Selectable.enabled = true;
            m_GodRaysImage.DOFade(0.4f, 0.4f).SetDelay(2);
        }

        protected override void UnSubscribeToEvent()
        {
            m_CanvasSettings.OnModifySettings -= Show;
        }

        private void Update()
        {
            m_GodRays.Rotate(Vector3.forward * Time.deltaTime * m_GodRaysSpeed);
        }

        public void CheckIfUnlock()
        {
            if (!DataManager.Instance.Data.TutorialDone_Playtest)
                return;

            if (!m_Showed)
                return;

            Unlock();
        }
    }
}
