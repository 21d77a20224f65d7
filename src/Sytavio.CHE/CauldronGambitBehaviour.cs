using Sytavio.Audio;
using Sytavio.CHE;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class CauldronGambitBehaviour : GambitBehaviour
    {
        public override void Sell()
        {
            // In chaos mode the sale is refused with a cancel sound, and the cauldron's record
            // stays as it is.
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                AudioManager.Play(AudioEvents.Cancel, pitch:UnityEngine.Random.Range(0.9f, 1.1f));
                PS_Chaos_Nope.Play();
                return;
            }
            // Resets the record to three -1 entries before the base sale runs.
            SingletonMonoBehaviour<ChessDataManager>.Instance.CauldronPieceCaptured = new []{-1, -1, -1};
            base.Sell();
        }
    }
}
