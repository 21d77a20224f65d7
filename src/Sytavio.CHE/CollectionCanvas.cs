/*
 * Animates the collection view in and out on top of the run-info layout it inherits. On enable it
 * resets to the first page, fades the backdrop to 70% and slides the container into place, keeping
 * navigation off until the slide finishes. Close reverses this and returns to the main menu when
 * the slide-out ends.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class CollectionCanvas : RunInfoCanvas
    {
        [SerializeField] private NavigationLayer m_NavigationLayer;
        
        protected override void OnEnable()
        {
            // Navigation stays disabled during the 0.65 s slide and is re-enabled in its
            // onComplete, so input can't act on a panel that is still moving.
            m_NavigationLayer.Interactable = false;
            ComputeGambitCount();
            m_Index = 0;
            UpdateUI();
            m_Background.DOKill();
            m_Background.alpha = 0;
            m_Background.DOFade(0.7f, 0.3f).SetUpdate(true);
            m_Container.DOKill();
            m_Container.localPosition = m_DefaultPlace.localPosition;
            m_Container.DOLocalMove(m_PlaceToReach.localPosition, 0.65f).SetEase(Ease.OutBack).SetUpdate(true).onComplete += () =>
            {
                m_NavigationLayer.Interactable = true;
            };
            // A new random value between 0.8 and 1.1 is drawn and passed with each swoosh.
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.8f, 1.1f));
            Traduction();
            // The lock overlay shows while strains are not yet accessible.
            m_Lock.SetActive(!DataManager.Instance.Data.AccessToStrain);
        }
        
        public override void Close()
        {
            // Navigation is switched off first, so nothing can be selected while the panel leaves.
            m_NavigationLayer.Interactable = false;
            AudioManager.Play(AudioEvents.Close);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.8f, 1.1f));
            m_Background.DOKill();
            m_Background.DOFade(0, 0.2f).SetUpdate(true);
            m_Container.DOKill();
            // The menu switch waits for OnComplete, so the whole slide-out plays before leaving.
            m_Container.DOLocalMove(m_DefaultPlace.localPosition, 0.65f).SetEase(Ease.InBack).OnComplete(MainMenu).SetUpdate(true);
        }

        void MainMenu()
        {
            GameManager.Instance.Menu();
        }

        protected override void Traduction()
        {
            // All header texts come from the "run-info" section of the localization tree.
            JSONNode node = LocalizationManager.Instance.GetTraduction()["run-info"];
            m_TXT_Header.text = (string) node["collection"];
            m_TXT_Progression.text = (string) node["gambits"];
            m_TXT_Pieces.text = (string) node["piece"];
            m_TXT_Tiles.text = (string) node["tiles"];
            m_TXT_EnemyModifier.text = (string) node["enemy-modifier"];
            m_TXT_Bosses.text = (string) node["boss"];
            m_TXT_Strains.text = (string) node["strains"];
        }
    }
}
