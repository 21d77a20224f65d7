using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitDeadOrAlive : BaseGambit
    {
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 3;
        void Start()
        {
            TileManager.Instance.OnHunterTileUsed += Behave;
            PieceManager.Instance.OnTrap += _Trigger;
        }
        void OnDestroy()
        {
            if (TileManager.Instance)
            {
                TileManager.Instance.OnHunterTileUsed -= Behave;
            }
            if (PieceManager.Instance)
            {
                PieceManager.Instance.OnTrap -= _Trigger;
            }
        }
        void Behave(BasePieceBehaviour a, TileBehaviour __)
        {
            _Trigger(a);
        }
        void _Trigger(BasePieceBehaviour a)
        {
            StartCoroutine(CO_Trigger(0.3f));
        }
        public override void Trigger()
        {
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "DEAD_OR_ALIVE_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            if (GambitManager.Instance.IsFull())
            {
                return;
            }
            VisualEffect();
            GambitPlaceBehaviour place = GambitManager.Instance.GetGambitPlace();
            SO_Gambit gambitData = GambitLibrary.Instance.GetRandomUnpossessedGambit("DEAD_OR_ALIVE");
            GambitBehaviour gambit = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(gambitData)], transform.position, Quaternion.identity, place.GambitParent);
            place.CurrentGambit = gambit;
            gambit.transform.localScale = Vector3.zero;
            gambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            gambit.transform.DOFollow(place.GambitParent, 0.2f).SetDelay(0.3f);
        }
    }
}
