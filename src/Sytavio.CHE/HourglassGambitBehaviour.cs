/*
 * Sells this gambit through base.Sell, except that chaos mode refuses the sale, and a real sale
 * first zeroes ChessDataManager's HourglassCount.
 */
using Sytavio.Core;
using Sytavio.Module.Audio;
using System;
using UnityEngine;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class HourglassGambitBehaviour : GambitBehaviour
    {
        public override void Sell()
        {
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                AudioManager.Play(AudioEvents.Cancel, false, UnityEngine.Random.Range(0.9f, 1.1f));
                PS_Chaos_Nope.Play();
            }
            else
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.HourglassCount = 0;
                base.Sell();
            }
        }
    }
}
