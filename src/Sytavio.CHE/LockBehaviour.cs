/*
 * Makes this gambit unsellable: Sell only plays the chain sound and never calls base.Sell.
 */
using Sytavio.Module.Audio;
using UnityEngine;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class LockBehaviour : GambitBehaviour
    {
        public override void Sell()
        {
            AudioManager.Play(AudioEvents.ChainCantTake);
        }
    }
}
