/*
 * On a wait action, after a chance roll, replaces a random non-black rook with a white queen on
 * the same tile. The rook's characteristics are carried over to the queen before the rook is
 * destroyed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Chrysalis : BaseGambit
    {
        [SerializeField] private float m_Numerator = 1;
        [SerializeField] private float m_Denumerator = 3;

        private void Start()
        {
            WaitManager.Instance.OnWait += Behave;
        }

        private void OnDestroy()
        {
            if (WaitManager.Instance) WaitManager.Instance.OnWait -= Behave;
        }

        private void Behave()
        {
            // The roll comes before the search, so a success with no rook returns without Nope or
            // the gambit effect.
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "CHRYSALIS_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            var candidates = new List<BasePieceBehaviour>();
            var pieces = FindObjectsOfType<BasePieceBehaviour>();

            foreach (var p in pieces)
            {
                if (p.PieceColor != PieceColor.BLACK && p.GetPieceType() == PieceType.ROOK) candidates.Add(p);
            }

            if (candidates.Count == 0) return;

            var selectedPiece = candidates[ChessDataManager.Instance.GetRandomOccurrence("CHRYSALIS", 0, candidates.Count)];

            var newPieceType = PieceType.QUEEN;
            var newPieceInstance = Instantiate(Library.Instance.GetPiece(newPieceType, PieceColor.WHITE), selectedPiece.transform.position, Quaternion.identity, selectedPiece.CurrentTile.PlaceToPutPieces);
            // The queen's appearance animation at start is switched off, and the chrysalis effect
            // is played on it instead.
            newPieceInstance.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
            newPieceInstance.VisualEffect.ChrysalisEffect();

            // Copying must happen before Destroy, while the rook and its tile reference still
            // exist.
            PieceManager.Instance.CopyPieceCaractericstics(selectedPiece, newPieceInstance, selectedPiece.CurrentTile);

            Destroy(selectedPiece.gameObject);

            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
