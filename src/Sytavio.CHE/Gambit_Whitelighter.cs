using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module;
using Sytavio.Module.Audio;
using UnityEngine;
using GameManager = Sytavio.Core.GameManager;

namespace Sytavio.CHE
{
    public class Gambit_Whitelighter : BaseGambit
    {
        [SerializeField] private int m_ValueToEarn = 7;
        
        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(Core.State state)
        {
            if (GameManager.Instance.PreviousState == Core.State.PAUSE) return;
            if (GameManager.Instance.PreviousState == Core.State.RUN_INFO) return;

            if (state == Core.State.INGAME && GameManager.Instance.PreviousState == Core.State.BOARD_PLACEMENT)
            {
                Trigger();
            }
        }
        
        public override void Trigger()
        {
            foreach (var piece in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (piece.PieceColor != PieceColor.WHITE) continue;
                if(piece.InStock) continue;
                
                var hit = Physics2D.Raycast(piece.transform.position, Vector3.forward, 20, 64);
                var tile = hit.transform != null ? hit.transform.GetComponent<TileBehaviour>() : null;

                if (tile != null && !tile.IsStock && SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK)
                {
                    return;
                }
            }
            
            VisualEffect();
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_ValueToEarn);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, m_ValueToEarn);
            AudioManager.Play(AudioEvents.Sell, false, Random.Range(0.8f, 1.2f));
        }
    }
}
