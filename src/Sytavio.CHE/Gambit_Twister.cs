using Sytavio.Core;
using Sytavio.Module;
using Sytavio.Module.Audio;
using UnityEngine;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class Gambit_Twister : BaseGambit
    {
        private TileBehaviour m_Tile;
        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMoveOnModifiedTile += Behave;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMoveOnModifiedTile -= Behave;
            }
        }
        
        private void Behave(TileBehaviour tile)
        {
            m_Tile = tile;
            Trigger();
        }
        
        public override void Trigger()
        {
            AudioManager.Play(AudioEvents.Sell, false, Random.Range(0.8f, 1.1f));
            
            VisualEffect();
            Transform endPosition = transform;
            if (m_Tile != null && m_Tile.Piece != null)
            {
                m_Tile.Piece.VisualEffect.TwisterEffect();
                endPosition = m_Tile.Piece.transform;
            }
            
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(1);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(endPosition, 1);
        }
    }
}
