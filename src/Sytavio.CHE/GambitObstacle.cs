/*
 * Each time a piece is placed on the board during play, rolls m_Numerator out of m_Denumerator,
 * which is 1 in 4 by default. On success, it spawns a random gambit the player does not yet own at
 * that piece's position and puts it in a free gambit slot. Effect stores the placed piece, and
 * Trigger uses its position as the spawn point, so m_Piece must be set before Trigger runs.
 */
using DG.Tweening;

namespace Sytavio.CHE
{
    public class GambitObstacle : BaseGambit
    {
        #region Variables
        [UnityEngine.SerializeField] private BasePieceBehaviour m_Piece = null;
        [UnityEngine.SerializeField] private int m_Numerator = 1;
        [UnityEngine.SerializeField] private int m_Denumerator = 4;
        #endregion

        #region Functions
        private void Start()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += Effect;
        }
        private void OnDestroy()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= Effect;
        }

        private void Effect(BasePieceBehaviour piece, TileBehaviour a)
        {
            if (!Sytavio.Core.SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "OBSTACLE_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            piece.VisualEffect.ObstacleEffect();
            m_Piece = piece;
            Trigger();
        }
        public override void Trigger()
        {
            // When every gambit slot is taken, nothing spawns, although the piece's obstacle
            // effect has already played in Effect.
            if (Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.IsFull()) return;
            VisualEffect();
            GambitPlaceBehaviour place = Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.GetGambitPlace();
            SO_Gambit gambitInfo = Sytavio.Core.SingletonMonoBehaviour<GambitLibrary>.Instance.GetRandomUnpossessedGambit("OBSTACLE_GAMBIT");
            // The prefab is found by the index of the chosen info in GambitsInfo, so Gambits and
            // GambitsInfo must be kept in the same order.
            GambitBehaviour newG = UnityEngine.Object.Instantiate(Sytavio.Core.SingletonMonoBehaviour<GambitLibrary>.Instance.Gambits[Sytavio.Core.SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo.IndexOf(gambitInfo)], m_Piece.transform.position, UnityEngine.Quaternion.identity, place.GambitParent);
            place.CurrentGambit = newG;
            // The new gambit starts at zero scale and grows to full size over 0.3 s, then after
            // that same delay moves over 0.2 s to follow its slot's parent.
            newG.transform.localScale = UnityEngine.Vector3.zero;
            newG.transform.DOScale(UnityEngine.Vector3.one, 0.3f).SetEase(Ease.OutBack);
            newG.transform.DOFollow(place.GambitParent, 0.2f).SetDelay(0.3f);
        }
        #endregion
    }
}
