using Sytavio.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Violet_Gambit : BaseGambit
    {
        
        [SerializeField]
        private Image m_PieceToEarn;
        
        /// <summary>
        /// The icon keeps its authored look until a piece has been lost. After that it shows that
        /// piece's sprite at full colour.
        /// </summary>
        private void Start()
        {
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += Behave;
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += UpdateUI;
            
            if(DataManager.Instance.Data.LastPieceLost == PieceType.NONE) return;
            m_PieceToEarn.sprite = SingletonMonoBehaviour<Library>.Instance.GetSprite(DataManager.Instance.Data.LastPieceLost);
            m_PieceToEarn.color = Color.white;
        }
        
        /// <summary>
        /// Refreshes the icon after each enemy capture, since that capture may have changed the
        /// last lost piece. Only the lost-piece data is read, not the arguments.
        /// </summary>
        private void UpdateUI(BasePieceBehaviour a, BasePieceBehaviour _, TileBehaviour __)
        {
            if(DataManager.Instance.Data.LastPieceLost == PieceType.NONE) return;
            m_PieceToEarn.sprite = SingletonMonoBehaviour<Library>.Instance.GetSprite(DataManager.Instance.Data.LastPieceLost);
            m_PieceToEarn.color = Color.white;
            VisualEffect();
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<WaitManager>.Instance)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= Behave;
            }
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= UpdateUI;
            }
        }
        
        /// <summary>
        /// On each wait, the last lost piece is given back only if the stock has room and a piece
        /// has been lost.
        /// </summary>
        private void Behave()
        {
            if (!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()) return;
            if (DataManager.Instance.Data.LastPieceLost == PieceType.NONE) return;
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            // The piece spawns from this gambit's position.
            SingletonMonoBehaviour<Sytavio.CHE.StockManager>.Instance.AddPiece(DataManager.Instance.Data.LastPieceLost, transform.position);
        }
    }
}
