using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GoldSeeker_Gambit : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
            }
        }
        
        private void Behave(BasePieceBehaviour piece, BasePieceBehaviour a, TileBehaviour __)
        {
            if (piece.Modifier.IsGolden)
            {
                piece.VisualEffect.GoldSeekerEffect();
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(piece.transform, 1);
                SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(1);
                Trigger();
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
