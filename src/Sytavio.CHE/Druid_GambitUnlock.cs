/*
 * Reveals a gambit on the boss info screen at random. Each boss change rolls a rising chance to
 * tween the gambit into place and fade in god rays. Only after that reveal will the public
 * CheckIfUnlock call the base Unlock. Everything waits until the playtest tutorial is done, and
 * the tweens use SetUpdate(true) so they run on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Druid_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private float m_GodRaysSpeed = -25f;
        
        [SerializeField] private Transform m_GodRays;
        [SerializeField] private Transform m_Gambit;
        [SerializeField] private Transform m_DefaultPlace;
        [SerializeField] private Image m_GodRaysImage;
        [SerializeField] private Transform m_PlaceToReach;
        [SerializeField] private BossInfoScreen m_BossInfoScreen;
        [SerializeField] private RewiredSelectable m_Selectable;
        
        private bool m_Showed;
        private int m_Chance = -1;

        /// <summary>
        /// Hides everything on each enable. Before the tutorial is done it returns early, so
        /// m_Showed and m_Chance keep their earlier values.
        /// </summary>
        private void OnEnable()
        {
            m_GodRaysImage.DOKill();
            m_GodRaysImage.color = new Color(1, 1, 1, 0);
            m_Gambit.DOKill();
            m_Gambit.localPosition = m_DefaultPlace.localPosition;
            transform.localScale = Vector3.zero;
            m_Selectable.enabled = false;

            if (!DataManager.Instance.Data.TutorialDone_Playtest) return;

            m_Showed = false;
            m_Chance = -1;
        }

        protected override void SubscribeToEvent()
        {
            m_BossInfoScreen.OnChangeBoss += Show;
        }

        protected override void UnSubscribeToEvent()
        {
            m_BossInfoScreen.OnChangeBoss -= Show;
        }

        private void Show()
        {
            if (m_Showed) return;
            
            if (!DataManager.Instance.Data.TutorialDone_Playtest) return;
            
            m_Chance++;
            // The int Random.Range excludes 6, giving m_Chance..5, and only a 5 reveals. The first
            // roll succeeds 1 time in 6, the second 1 in 5, and the sixth roll (m_Chance 5) always
            // succeeds.
            if (Random.Range(m_Chance, 6) < 5) return;

            m_Showed = true;
            transform.localScale = Vector3.one;
            m_Gambit.DOLocalMove(m_PlaceToReach.localPosition, 0.4f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(2f);
            // The selectable turns on only when the fade ends, 2.4 s after the reveal (a 2 s delay
            // plus 0.4 s of fade).
            m_GodRaysImage.DOFade(0.4f, 0.4f).SetUpdate(true).SetDelay(2f).onComplete += () => m_Selectable.enabled = true;
            
        }

        private void Update()
        {
            if (!DataManager.Instance.Data.TutorialDone_Playtest) return;
            m_GodRays.Rotate(Vector3.forward * Time.deltaTime * m_GodRaysSpeed);
        }

        public void CheckIfUnlock()
        {
            if (!DataManager.Instance.Data.TutorialDone_Playtest) return;
            
            if (!m_Showed) return;
            
            Unlock();
        }
    }
}
