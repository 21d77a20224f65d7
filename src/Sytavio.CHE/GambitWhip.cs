/*
 * After a capture by a knight, or by a promoted piece while Pegasus is active, may swap a pawn
 * from stock for a knight. The chance roll happens in Trigger, which the base CO_Trigger coroutine
 * reaches. A failed roll shows Nope, and an active Minirook denies the effect after the pawn
 * lookup.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitWhip : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;

        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= Behave;
        }
        #endregion

        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour __, TileBehaviour ___)
        {
            // && binds tighter than ||. Any knight qualifies, but a promoted piece qualifies only
            // while Pegasus is active.
            if (huntingPiece.GetPieceType() == PieceType.KNIGHT ||
                huntingPiece.Modifier.IsPromoted && GambitManager.Instance.PegasusActivated)
                StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "WHIP_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            // The lookup runs before the Minirook check, but its result is used only after that
            // check passes.
            var instance = StockManager.Instance.GetPieceTypeInStock(PieceType.PAWN);
			if (GambitManager.Instance.MinirookActivated)
			{
				GambitManager.Instance.OnMiniRookDeny?.Invoke();
				return;
			}
            // With no pawn in stock, a successful roll ends here with no visible effect.
            if (instance == null)
                return;

            // The knight is spawned at the pawn's anchor and parented to it, then takes over the
            // pawn's characteristics and tile.
            var instantiated = Instantiate(Library.Instance.GetPiece(PieceType.KNIGHT, PieceColor.WHITE), instance.CurrentTile.PlaceToPutPieces.position, Quaternion.identity, instance.CurrentTile.PlaceToPutPieces);
            instantiated.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
            PieceManager.Instance.CopyPieceCaractericstics(instance, instantiated, instance.CurrentTile);
            // The stock refresh event is raised only when the replaced pawn was in stock.
            if (instance.InStock)
                StockManager.Instance.OnUpdateStock?.Invoke();
            instantiated.VisualEffect.WhipEffect();
            VisualEffect();
            // Destruction is delayed by 0.1 seconds, after the copy and the effects above.
            Destroy(instance.gameObject, 0.1f);
        }
    }
}
