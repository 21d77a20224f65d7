/*
 * An ITilePower whose TriggerPower has no effect.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class DefaultTilePower : MonoBehaviour, ITilePower
    {
        public void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece)
        {
            
        }
    }
}
