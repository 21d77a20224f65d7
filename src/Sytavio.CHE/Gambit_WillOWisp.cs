using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_WillOWisp : BaseGambit
    {

        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 3;
        
        private TileBehaviour m_Tile;

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Effect;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Effect;
            }
        }
        
        private void Effect(BasePieceBehaviour a, BasePieceBehaviour __, TileBehaviour tile)
        {
            if (SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK) return;
            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "WILLOWISP_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            m_Tile = tile;
            StartCoroutine(CO_Trigger(0.31f));
        }

        public override void Trigger()
        {
            if (m_Tile == null) return;
            if (m_Tile.TileVisual.IsModifying)
            {
                m_Gambit.Nope();
                return;
            }
            m_Tile.TurnToPhantom();
            VisualEffect();
        }
    }
}
