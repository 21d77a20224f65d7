/*
 * Clones each piece placed on the board during a game onto a neighbouring empty tile, as a
 * phantom. Effect picks a random first side. CreatesClone probes that side and, if it finds no
 * free tile there, the opposite one. The first success builds the clone through CreatesPiece, and
 * Trigger then plays the gambit effect. At most one clone is made per placement, because || stops
 * at the first true.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitLich:BaseGambit
	{
        
        private void Start(){
			SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy(){
            if(SingletonMonoBehaviour<SelectionManager>.Instance){
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= Effect;
            }
        }

        private void Effect(BasePieceBehaviour piece, TileBehaviour tile){
            // A result of 0 becomes -1; for example, a result of 1 tries +1 and then -1.
            int direction = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("LICH",0,2);
            if(direction==0){direction=-1;}
            
            
            if(CreatesClone(piece,tile,direction) || CreatesClone(piece,tile,-direction)){
                Trigger();
            }
        }

        private bool CreatesClone(BasePieceBehaviour piece, TileBehaviour tile, int offset){
            // Casts from the tile position shifted by offset units along x, against layer 6 only.
            // A hit is expected to carry a TileBehaviour.
            RaycastHit2D hit = Physics2D.Raycast(
                tile.transform.position+(Vector3.right*offset),
                Vector3.forward,
                20f,
                1<<6
                );
            
            if(hit.transform!=null){
                TileBehaviour lichTile = hit.transform.GetComponent<TileBehaviour>();
                // An occupied tile gives false, so the caller can try the other side.
                if(lichTile.Piece==null){
                    CreatesPiece(lichTile, piece);
                    return true;
                }
            }
            return false;
        }

        private void CreatesPiece(TileBehaviour lichTile, BasePieceBehaviour piece){
            BasePieceBehaviour phantom = Instantiate(SingletonMonoBehaviour<Library>.Instance.GetPiece(piece.GetPieceType(),piece.PieceColor), lichTile.PlaceToPutPieces.position, Quaternion.identity, lichTile.PlaceToPutPieces);
            // The start animation is switched off right after Instantiate, before the clone's own
            // Start runs.
            phantom.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart=false;
            phantom.Modifier.TurnToPhantom();
            phantom.GetComponent<PieceVisualEffect>().TurnToPhantom();
            phantom.GetComponent<PieceVisualEffect>().LichEffect();
            // The clone is linked to its tile in both directions (StartingTile and StartingPiece)
            // and set as the tile's occupant before PieceManager registers it.
            phantom.ShouldFindItsOwnStartingPiece=true;
            phantom.StartingTile = lichTile;
            phantom.StartingTile.StartingPiece = phantom;
            phantom.CurrentTile = lichTile;
            lichTile.Piece = phantom;
            SingletonMonoBehaviour<PieceManager>.Instance.RegisterPiece(phantom);
            SingletonMonoBehaviour<ShockWaveManager>.Instance.StartWave(phantom.CurrentTile.GetWaveBehaviour(),0.2f);
        }

		public override void Trigger()
		{
            VisualEffect();
        }
	}
}
