/*
 * One wave's layout; WaveManager reads Pieces and State by shared index.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    [System.Serializable]
    public class Waves
    {
        public Vector2Int[] Position;
        public PieceState[] State;
        public PieceType[] Pieces;
    }
}
