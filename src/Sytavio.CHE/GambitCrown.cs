using Sytavio.Core;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitCrown : BaseGambit
    {
        void Start()
        {
            PromotionManager.Instance.OnPromotePlayer += Behave;
        }
        void OnDestroy()
        {
            if (PromotionManager.Instance)
            {
                PromotionManager.Instance.OnPromotePlayer -= Behave;
            }
        }
        void Behave(PieceType a)
        {
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            EnemyManager.Instance.SkipTurn();
        }
    }
}
