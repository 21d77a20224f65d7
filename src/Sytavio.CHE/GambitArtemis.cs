/*
 * Keeps the GambitManager's HunterGambit flag set while this object exists. Each time the
 * TileManager reports a hunter tile used, it starts the base class's CO_Trigger with a 0.3 second
 * delay; Trigger itself only plays the visual effect.
 */
using UnityEngine;
using Sytavio.Core;
using Sytavio.CHE;
using DG.Tweening;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class GambitArtemis : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<GambitManager>.Instance.HunterGambit = true;
            SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed += Behave;
        }

        private void OnDestroy()
        {
            // Each manager is checked separately because either one may be destroyed before this
            // object during teardown.
            if (SingletonMonoBehaviour<GambitManager>.Instance)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.HunterGambit = false;
            }
            if (SingletonMonoBehaviour<TileManager>.Instance)
            {
                SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour _, TileBehaviour __)
        {
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
