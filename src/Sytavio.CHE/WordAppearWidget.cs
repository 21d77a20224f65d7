/*
 * Hover widget that swaps two texts and unlocks a gambit. On MouseEnter, once the playtest
 * tutorial is done, it plays a sound, fades the visible word out over 0.2 s and fades the hidden
 * word in after a 0.2 s delay. When that fade completes, it unlocks the "lavander" gambit if it is
 * not already unlocked. MouseExit stops the sound and snaps both texts back at once.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class WordAppearWidget : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_VisibleWord;
        [SerializeField] private TMP_Text m_HiddenWord;
        public void MouseEnter()
        {
            if (!DataManager.Instance.Data.TutorialDone_Playtest)
            {
                return;
            }
            AudioManager.Play(AudioEvents.Carimara, false,null, null, 2f, 0.25f);
            // Killing running tweens prevents overlap. A killed fade does not run OnComplete, so
            // the unlock needs the hover to last the full 0.4 s.
            m_VisibleWord.DOKill();
            m_HiddenWord.DOKill();
            m_VisibleWord.DOFade(0, 0.2f);
            m_HiddenWord.DOFade(1, 0.2f).SetDelay(0.2f).OnComplete(Unlock);
        }

        private void Unlock()
        {
            if (SingletonMonoBehaviour<GambitUnlockManager>.Instance.IsUnlocked("lavander"))
            {
                return;
            }
            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit("lavander");
        }
        
        public void MouseExit()
        {
            if (!DataManager.Instance.Data.TutorialDone_Playtest)
            {
                return;
            }
            AudioManager.Stop(AudioEvents.Carimara, 0.5f);
            m_VisibleWord.DOKill();
            m_HiddenWord.DOKill();
            m_VisibleWord.DOFade(1, 0f);
            m_HiddenWord.DOFade(0, 0f).SetDelay(0f);
        }
    }

}
