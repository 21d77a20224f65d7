/*
 * Holds inspector-tuned timing values for crumble wins and losses, threat effects and promotion;
 * EnemyManager divides two seconds by EnemyPromotionSpeedUp to time an enemy pawn's promotion.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class FlowManager : SingletonMonoBehaviour<FlowManager>
    {
        [Header("WIN ON CRUMBLE")]
        public float WinOnCrumbleWaitDelay = 2f;
        public float TileReplacementDelay = 3f;
        public float PieceReplacementDelay = 4f; 
        public float UIApparitionDelay = 5f;

        [Header("LOSE ON CRUMBLE")]
        public float UIApparitionDelayLose = 3f;
        public float FallingTileDelay = 0.3f;

        [Header("Threaten Effect")]
        public float ThreatenDelay = 0.4f;

        public float EnemyPromotionSpeedUp = 3f;

    }
}
