/*
 * Gameplay areas (None = -1 means no area), their state, and contracts for tiles and tile powers.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public enum GameplayArea
    {
        None = -1,
        Stock = 0,
        Board = 1,
        Gambits = 2
    }

    public enum AreaState
    {
        Active = 0,
        Frozen = 1
    }

    public interface IGameplayTile
    {
        public GameplayArea Area { get; }
        public Vector3 Position { get; }
        public bool IsOccupied { get; }
    }
    
    /// <summary>
    /// Implementers receive the tile being entered, the previous tile and the piece.
    /// </summary>
    public interface ITilePower
    {
        void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece);
    }
}
