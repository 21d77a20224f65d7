/*
 * Plays a short slow-motion, desaturated flash whenever EnemyManager reports a capture. Start
 * caches the camera's ColorGrading and subscribes to OnCapture. Each capture starts a coroutine
 * that tweens the time scale and saturation down, waits, then tweens both back. All tweens use
 * DOTween's independent update, so they run at normal speed while Time.timeScale is lowered.
 */
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Sytavio.CHE
{
    public class JuiceManager : MonoBehaviour
    {
        private PostProcessVolume m_Volume;

        private ColorGrading m_ColorGrading;

        private void Start()
        {
            InitializePostProcess();

            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += FreezeFrame;
        }

        private void OnDestroy()
        {
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= FreezeFrame;
        }

        private void FreezeFrame(BasePieceBehaviour piece, BasePieceBehaviour playerPiece, TileBehaviour _)
        {
            // No flash for a benediction player piece while more than one player piece is on the
            // board.
            if (playerPiece.Modifier.IsBenediction && SingletonMonoBehaviour<BoardManager>.Instance.GetPlayerPiecesInBoardCount() > 1)
            {
                return;
            }

            StartCoroutine(CO_FreezeFrameEffect(.2f));
        }

        private IEnumerator CO_FreezeFrameEffect(float delay)
        {
            SlowDownTime();

            BlackAndWhite_Appear();

            // A realtime wait keeps the hold at 0.3 s despite the 0.3 time scale; time scale
            // recovers over 0.2 s after it, and saturation over 0.6 s.
            yield return new WaitForSecondsRealtime(.3f);

            SpeedUpTime();

            BlackAndWhite_Stop();
        }

        #region POST PRO
        protected void BlackAndWhite_Appear()
        {
            DOTween.To(() => m_ColorGrading.saturation.value, x => m_ColorGrading.saturation.value = x, -100, .2f).SetUpdate(true);
        }
        protected void BlackAndWhite_Stop()
        {
            DOTween.To(() => m_ColorGrading.saturation.value, x => m_ColorGrading.saturation.value = x, 0, .6f).SetUpdate(true);
        }
        #endregion POST PRO

        #region TIMESCALE
        protected void SlowDownTime()
        {
            DOTween.To(() => Time.timeScale, x => Time.timeScale = x, .3f, .2f).SetUpdate(true);
        }
        
        protected void SpeedUpTime()
        {
            DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 1f, .2f).SetUpdate(true);
        }
        #endregion TIMESCALE
        
        protected void InitializePostProcess()
        {
            // Needs a main camera with a PostProcessVolume whose profile includes ColorGrading,
            // since the saturation tweens read and write m_ColorGrading.
            m_Volume = Camera.main.GetComponent<PostProcessVolume>();
            m_Volume.profile.TryGetSettings(out m_ColorGrading);
        }
    }
}
