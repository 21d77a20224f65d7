/*
 * Holds the pieces this enemy threatens, filled by ThreatEffectBehaviour's delayed check and
 * cleared whenever the player's turn starts, so the list reflects only the latest check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ThreatenerBehaviour : MonoBehaviour
    {

        public List<BasePieceBehaviour> TreathenPieces => m_TreathenPieces;
        private List<BasePieceBehaviour> m_TreathenPieces = new List<BasePieceBehaviour>();

        private void Start()
        {
            TurnManager.Instance.OnPlayerTurn += ClearList;
        }

        private void OnDestroy()
        {
            if (TurnManager.Instance)
                TurnManager.Instance.OnPlayerTurn -= ClearList;
        }

        private void ClearList()
        {
            TreathenPieces.Clear();
        }
    }
}
