/*
 * Keeps lists of the white and black pieces on the board, rolls weighted random piece types, and
 * moves pieces back to their starting tiles after a win. Start hooks into enemy captures and game
 * state changes. Entering INGAME from board placement or run loading empties the reset queue and,
 * after a short wait, rebuilds both colour lists from every scene piece that is not in stock.
 * During play QueueReset records where each piece is and where it started, and on WIN
 * CO_ApplyResets empties those old tiles and places every queued piece, using a set of reserved
 * tiles so that no two pieces claim the same tile. All random choices go through
 * ChessDataManager.GetRandomOccurrence under a named key, and fixed thresholds out of 100 turn the
 * roll into a piece type.
 */
namespace Sytavio.CHE
{
	/// <summary>
	/// Scene singleton that other code reaches through
	/// SingletonMonoBehaviour&lt;PieceManager&gt;.Instance, the same way this class reaches its own
	/// collaborators.
	/// </summary>
	public class PieceManager : global::Sytavio.Core.SingletonMonoBehaviour<PieceManager>
	{
		public bool KeepGoldenPiece;

		public bool KeepPhantomPiece;

		public global::System.Action OnKeepGoldenPiece;

		public global::System.Action OnKeepPhantomPiece;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnProtectPiece;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnBlessPiece;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnGoldenizePiece;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnPhantomizePiece;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnChaosPiece;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnFall;

		public global::System.Action<global::Sytavio.CHE.PieceType> OnBuyPiece;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnTrap;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnThreaten;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> OnPhantomPieceDisappear;

		public global::System.Action<float> OnFishEatPiece;

		public global::System.Action<float> OnSellCopycat;

		public global::System.Action<float> OnSellGreatEvolution;

		/// <summary>
		/// Shared by GetPieces and GivePieceAtStart: GetPieces resets it to 0 (or 2) and each pawn
		/// rolled adds one. Once it reaches 2, every later roll in that call skips the pawn band.
		/// </summary>
		private int m_Offset;

		[global::UnityEngine.SerializeField]
		private global::System.Collections.Generic.List<global::Sytavio.CHE.ResetInfo> m_ResetQueue = new global::System.Collections.Generic.List<global::Sytavio.CHE.ResetInfo>();

		[global::UnityEngine.SerializeField]
		private global::Sytavio.CHE.PieceType[] m_Pieces;

		[global::UnityEngine.SerializeField]
		private global::System.Collections.Generic.List<global::Sytavio.CHE.BasePieceBehaviour> WhitePieces = new global::System.Collections.Generic.List<global::Sytavio.CHE.BasePieceBehaviour>();

		[global::UnityEngine.SerializeField]
		private global::System.Collections.Generic.List<global::Sytavio.CHE.BasePieceBehaviour> BlackPieces = new global::System.Collections.Generic.List<global::Sytavio.CHE.BasePieceBehaviour>();

		public global::Sytavio.CHE.PieceType[] Pieces
		{
			get
			{
				return m_Pieces;
			}
			set
			{
				m_Pieces = value;
			}
		}

		private void Start()
		{
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.EnemyManager>.Instance.OnCapture += BenedictionPower;
			// FillPiecesList receives every state change and reacts only to INGAME and WIN.
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.Core.GameManager>.Instance.onStateChanged += FillPiecesList;
		}

		private void FillPiecesList(global::Sytavio.Core.State state)
		{
			// Only an INGAME entered from BOARD_PLACEMENT or LOAD_RUN rebuilds the lists. Reaching
			// INGAME from any other state keeps the current registry and reset queue.
			if (state == global::Sytavio.Core.State.INGAME)
			{
				global::Sytavio.Core.State previousState = global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.Core.GameManager>.Instance.PreviousState;
				if (previousState == global::Sytavio.Core.State.BOARD_PLACEMENT || previousState == global::Sytavio.Core.State.LOAD_RUN)
				{
					m_ResetQueue.Clear();
					StartCoroutine(CO_RegisterPieces());
				}
			}
			else if (state == global::Sytavio.Core.State.WIN)
			{
				// The wait is 1 s normally, or FlowManager.PieceReplacementDelay in crumble mode,
				// plus 0.2 s. A replacement delay of 1.5 therefore makes the resets start after
				// 1.7 s.
				float num = 1f;
				if (global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.CrumbleManager>.Instance.CrumbleMode)
				{
					num = global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.FlowManager>.Instance.PieceReplacementDelay;
				}
				StartCoroutine(CO_ApplyResets(num + 0.2f));
			}
		}

		private global::System.Collections.IEnumerator CO_RegisterPieces()
		{
			// For the first 0.5 s the old lists stay filled, then for 0.1 s both are empty. Any
			// GetWhitePieces call in that window sees no pieces, which also blocks
			// BenedictionPower.
			yield return new global::UnityEngine.WaitForSeconds(0.5f);
			WhitePieces.Clear();
			BlackPieces.Clear();
			yield return new global::UnityEngine.WaitForSeconds(0.1f);
			global::Sytavio.CHE.BasePieceBehaviour[] array = global::UnityEngine.Object.FindObjectsOfType<global::Sytavio.CHE.BasePieceBehaviour>();
			foreach (global::Sytavio.CHE.BasePieceBehaviour basePieceBehaviour in array)
			{
				// Pieces sitting in stock are left out, so the lists hold only pieces on the
				// board.
				if (!basePieceBehaviour.InStock)
				{
					RegisterPiece(basePieceBehaviour);
				}
			}
		}

		private void OnDestroy()
		{
			// The bool cast uses Unity's destroyed-object check, because the EnemyManager may
			// already be gone during scene teardown.
			if ((bool)global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.EnemyManager>.Instance)
			{
				global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.EnemyManager>.Instance.OnCapture -= BenedictionPower;
			}
		}

		/// <summary>
		/// Runs on every capture. The conditions short-circuit in order: no benediction on the
		/// captured piece, no stock room, a LOSE state or no registered white piece each cancel the
		/// copy.
		/// </summary>
		private void BenedictionPower(global::Sytavio.CHE.BasePieceBehaviour hunter, global::Sytavio.CHE.BasePieceBehaviour capturedPiece, global::Sytavio.CHE.TileBehaviour a)
		{
			if (!capturedPiece.Modifier.IsBenediction || !global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.StockManager>.Instance.RoomAvailable() || global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.Core.GameManager>.Instance.CurrentState == global::Sytavio.Core.State.LOSE || GetWhitePieces().Count < 1)
			{
				return;
			}
			// The copy appears in stock at the captured piece's world position and keeps its
			// phantom flag. The position is read now, before the 0.3 s wait in CO_AddPiece.
			StartCoroutine(CO_AddPiece(capturedPiece.GetPieceType(false), capturedPiece.transform.position, capturedPiece.Modifier.IsPhantom));
		}

		private global::System.Collections.IEnumerator CO_AddPiece(global::Sytavio.CHE.PieceType pieceType, global::UnityEngine.Vector3 position, bool isPhantom = false)
		{
			yield return new global::UnityEngine.WaitForSeconds(0.3f);
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.StockManager>.Instance.AddPiece(pieceType, position, false, false, isPhantom, false);
		}

		/// <summary>
		/// Scans the whole scene instead of WhitePieces and does not filter on InStock, so the
		/// count can differ from GetWhitePieces().Count.
		/// </summary>
		public int GetPlayerPiecesCount()
		{
			int num = 0;
			global::Sytavio.CHE.BasePieceBehaviour[] array = global::UnityEngine.Object.FindObjectsOfType<global::Sytavio.CHE.BasePieceBehaviour>();
			foreach (global::Sytavio.CHE.BasePieceBehaviour basePieceBehaviour in array)
			{
				if (basePieceBehaviour.PieceColor == global::Sytavio.CHE.PieceColor.WHITE)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Uses the same scene scan as GetPlayerPiecesCount, returning one type per white piece in
		/// FindObjectsOfType order.
		/// </summary>
		public global::System.Collections.Generic.List<global::Sytavio.CHE.PieceType> GetPlayerPieceType()
		{
			global::System.Collections.Generic.List<global::Sytavio.CHE.PieceType> list = new global::System.Collections.Generic.List<global::Sytavio.CHE.PieceType>();
			global::Sytavio.CHE.BasePieceBehaviour[] array = global::UnityEngine.Object.FindObjectsOfType<global::Sytavio.CHE.BasePieceBehaviour>();
			foreach (global::Sytavio.CHE.BasePieceBehaviour basePieceBehaviour in array)
			{
				if (basePieceBehaviour.PieceColor == global::Sytavio.CHE.PieceColor.WHITE)
				{
					list.Add(basePieceBehaviour.GetPieceType(false));
				}
			}
			return list;
		}

		/// <summary>
		/// Before the playtest tutorial is done, the result is three default PieceType values and
		/// no roll is made. With count 3, each roll may give a pawn until two pawns have come up.
		/// Any other count starts m_Offset at 2, so every roll avoids the pawn band.
		/// </summary>
		public global::Sytavio.CHE.PieceType[] GetPieces(int count = 3)
		{
			m_Offset = 0;
			if (!global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ChessDataManager>.Instance.TutorialDonePlaytest)
			{
				Pieces = new global::Sytavio.CHE.PieceType[3];
			}
			else if (count == 3)
			{
				Pieces = new global::Sytavio.CHE.PieceType[3];
				for (int i = 0; i < count; i++)
				{
					Pieces[i] = GivePieceAtStart(true);
				}
			}
			else
			{
				m_Offset = 2;
				Pieces = new global::Sytavio.CHE.PieceType[2];
				for (int j = 0; j < count; j++)
				{
					Pieces[j] = GivePieceAtStart(false);
				}
			}
			return Pieces;
		}

		/// <summary>
		/// Each slot is rolled on its own under a key that includes the size, such as "WHEEL_4" for
		/// four pieces, so duplicates can occur.
		/// </summary>
		public global::Sytavio.CHE.PieceType[] GetPieceWheel(int numberOfPieces)
		{
			global::Sytavio.CHE.PieceType[] array = new global::Sytavio.CHE.PieceType[numberOfPieces];
			for (int i = 0; i < numberOfPieces; i++)
			{
				array[i] = GetRandomPiece("WHEEL_" + numberOfPieces);
			}
			return array;
		}

		/// <summary>
		/// Bands out of 100: below 60 pawn, 60–69 king, 70–79 knight, 80–89 bishop, 90–94 rook, 95
		/// and up queen. For example, if the first two of three rolls give pawns, m_Offset becomes
		/// 2 and the third roll starts at 60.
		/// </summary>
		private global::Sytavio.CHE.PieceType GivePieceAtStart(bool getPawn = true)
		{
			int currentOccurrence = 0;
			if (m_Offset >= 2)
			{
				currentOccurrence = 60;
			}
			// The lower argument is raised from 0 to 60, the first value past the pawn band, once
			// two pawns have been handed out.
			float randomOccurrence = global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ChessDataManager>.Instance.GetRandomOccurrence("GIVE_PIECE_AT_START", currentOccurrence, 100, -1);
			global::Sytavio.CHE.PieceType pieceType = global::Sytavio.CHE.PieceType.KING;
			if (randomOccurrence < 60f)
			{
				// Only pawns advance the counter, so the limit counts pawns rather than pieces
				// given.
				m_Offset++;
				pieceType = global::Sytavio.CHE.PieceType.PAWN;
			}
			else if (randomOccurrence < 70f)
			{
				pieceType = global::Sytavio.CHE.PieceType.KING;
			}
			else if (randomOccurrence < 80f)
			{
				pieceType = global::Sytavio.CHE.PieceType.KNIGHT;
			}
			else if (randomOccurrence < 90f)
			{
				pieceType = global::Sytavio.CHE.PieceType.BISHOP;
			}
			else if (randomOccurrence < 95f)
			{
				pieceType = global::Sytavio.CHE.PieceType.ROOK;
			}
			else
			{
				pieceType = global::Sytavio.CHE.PieceType.QUEEN;
			}
			// PAWN is the fallback focus for any type the switch does not list.
			global::Sytavio.CHE.Gambit_Focus destination = global::Sytavio.CHE.Gambit_Focus.PAWN;
			switch (pieceType)
			{
			case global::Sytavio.CHE.PieceType.PAWN:
				destination = global::Sytavio.CHE.Gambit_Focus.PAWN;
				break;
			case global::Sytavio.CHE.PieceType.ROOK:
				destination = global::Sytavio.CHE.Gambit_Focus.ROOK;
				break;
			case global::Sytavio.CHE.PieceType.KNIGHT:
				destination = global::Sytavio.CHE.Gambit_Focus.KNIGHT;
				break;
			case global::Sytavio.CHE.PieceType.BISHOP:
				destination = global::Sytavio.CHE.Gambit_Focus.BISHOP;
				break;
			case global::Sytavio.CHE.PieceType.QUEEN:
				destination = global::Sytavio.CHE.Gambit_Focus.QUEEN;
				break;
			case global::Sytavio.CHE.PieceType.KING:
				destination = global::Sytavio.CHE.Gambit_Focus.KING;
				break;
			}
			// Every piece handed out lowers the gambit influence of its matching focus by 1.
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.BuildBalanceManager>.Instance.IncreaseGambitInfluence(destination, -1f);
			return pieceType;
		}

		public global::Sytavio.CHE.PieceType GetRandomPiece(string occurrenceName)
		{
			// The roll is truncated to int before the bands are checked, so 29.9 becomes 29 and
			// gives a pawn. Bands: 0–29 pawn, 30–49 knight, 50–69 bishop, 70–79 rook, 80–94 king,
			// 95+ queen.
			int num = (int)global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ChessDataManager>.Instance.GetRandomOccurrence(occurrenceName, 0, 100, -1);
			if (num < 30)
			{
				return global::Sytavio.CHE.PieceType.PAWN;
			}
			if (num < 50)
			{
				return global::Sytavio.CHE.PieceType.KNIGHT;
			}
			if (num < 70)
			{
				return global::Sytavio.CHE.PieceType.BISHOP;
			}
			if (num < 80)
			{
				return global::Sytavio.CHE.PieceType.ROOK;
			}
			if (num < 95)
			{
				return global::Sytavio.CHE.PieceType.KING;
			}
			return global::Sytavio.CHE.PieceType.QUEEN;
		}

		public global::Sytavio.CHE.PieceType GetRandomPieceExcept(global::Sytavio.CHE.PieceType type)
		{
			// Starting equal to the excluded type forces at least one roll. The loop then rolls
			// again until the result differs, so excluding KING turns a roll of 85 into another
			// try.
			global::Sytavio.CHE.PieceType pieceType = type;
			while (pieceType == type)
			{
				// Bands out of 100: 35 pawn, 15 each for bishop, rook, knight and king, and 5
				// queen.
				int randomOccurrence = global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ChessDataManager>.Instance.GetRandomOccurrence("GET_RANDOM_PIECE_EXCPET", 0, 100, -1);
				if (randomOccurrence < 35)
				{
					pieceType = global::Sytavio.CHE.PieceType.PAWN;
				}
				else if (randomOccurrence < 50)
				{
					pieceType = global::Sytavio.CHE.PieceType.BISHOP;
				}
				else if (randomOccurrence < 65)
				{
					pieceType = global::Sytavio.CHE.PieceType.ROOK;
				}
				else if (randomOccurrence < 80)
				{
					pieceType = global::Sytavio.CHE.PieceType.KNIGHT;
				}
				else if (randomOccurrence < 95)
				{
					pieceType = global::Sytavio.CHE.PieceType.KING;
				}
				else
				{
					pieceType = global::Sytavio.CHE.PieceType.QUEEN;
				}
			}
			return pieceType;
		}

		public global::Sytavio.CHE.PieceType GetRandomPieceExceptPawnAnd(global::Sytavio.CHE.PieceType type)
		{
			global::Sytavio.CHE.PieceType pieceType = type;
			while (pieceType == type)
			{
				// The lower argument of 35 is exactly where the pawn band of GetRandomPieceExcept
				// ends, so pawns cannot come up. Passing PAWN as the type therefore ends after one
				// roll.
				int randomOccurrence = global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ChessDataManager>.Instance.GetRandomOccurrence("GET_RANDOM_PIECE_EXCEPT_PAWN_AND", 35, 100, -1);
				if (randomOccurrence < 50)
				{
					pieceType = global::Sytavio.CHE.PieceType.BISHOP;
				}
				else if (randomOccurrence < 65)
				{
					pieceType = global::Sytavio.CHE.PieceType.ROOK;
				}
				else if (randomOccurrence < 80)
				{
					pieceType = global::Sytavio.CHE.PieceType.KNIGHT;
				}
				else if (randomOccurrence < 95)
				{
					pieceType = global::Sytavio.CHE.PieceType.KING;
				}
				else
				{
					pieceType = global::Sytavio.CHE.PieceType.QUEEN;
				}
			}
			return pieceType;
		}

		public void CopyPieceCaractericstics(global::Sytavio.CHE.BasePieceBehaviour currentPiece, global::Sytavio.CHE.BasePieceBehaviour newPiece, global::Sytavio.CHE.TileBehaviour tile)
		{
			// The old piece leaves its colour list first; the new piece is registered further down
			// only if the old one was not in stock.
			UnregisterPiece(currentPiece);
			if (currentPiece.Modifier.IsGolden)
			{
				newPiece.Modifier.TurnToGold();
				newPiece.VisualEffect.TurnToGold();
			}
			if (currentPiece.Modifier.IsBenediction)
			{
				newPiece.Modifier.Benediction();
				newPiece.Modifier.IsBenediction = true;
			}
			if (currentPiece.Modifier.IsChaos)
			{
				newPiece.Modifier.ChaosInstant();
			}
			else if (currentPiece.Modifier.IsChaosBlocked)
			{
				newPiece.Modifier.ChaosNotSelectedInstant();
			}
			// Boss protection is not carried over. The counter is copied before Protect() is
			// called on the new piece.
			if (currentPiece.Modifier.IsProtected && !currentPiece.EnemyAbilityModifier.IsBoss)
			{
				newPiece.Modifier.ProtectionDurationCounter = currentPiece.Modifier.ProtectionDurationCounter;
				newPiece.Modifier.Protect();
				newPiece.Modifier.IsProtected = true;
			}
			if (currentPiece.EnemyAbilityModifier.IsBoss)
			{
				newPiece.EnemyAbilityModifier.Boss();
			}
			newPiece.StartingTile = currentPiece.StartingTile;
			// The starting tile points at the new piece only when it already held a starting
			// piece.
			if (currentPiece.StartingTile != null && currentPiece.StartingTile.StartingPiece != null)
			{
				currentPiece.StartingTile.StartingPiece = newPiece;
			}
			if (currentPiece.InStock)
			{
				int num = 0;
				// Places and StockManager.Pieces are indexed together: the slot index of the
				// matching place is used to write into Pieces.
				foreach (global::Sytavio.CHE.TileBehaviour place in global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.StockManager>.Instance.Places)
				{
					if (place.Piece != null && place.Piece == currentPiece)
					{
						place.Piece = newPiece;
						global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.StockManager>.Instance.Pieces[num] = newPiece;
						break;
					}
					num++;
				}
				newPiece.InStock = true;
			}
			else
			{
				RegisterPiece(newPiece);
			}
			// Copies the self-placement flag so CO_ApplyResets treats the new piece the same way
			// it would have treated the old one.
			newPiece.ShouldFindItsOwnStartingPiece = currentPiece.ShouldFindItsOwnStartingPiece;
			newPiece.transform.parent = tile.PlaceToPutPieces;
			// CurrentTile is copied only when the old piece had one; otherwise the new piece keeps
			// its own value.
			if (currentPiece.CurrentTile != null)
			{
				newPiece.CurrentTile = currentPiece.CurrentTile;
			}
			tile.Piece = newPiece;
		}

		/// <summary>
		/// Any colour other than BLACK goes to the white list. There is no duplicate check, so
		/// registering a piece twice lists it twice.
		/// </summary>
		public void RegisterPiece(global::Sytavio.CHE.BasePieceBehaviour piece)
		{
			if (piece.PieceColor == global::Sytavio.CHE.PieceColor.BLACK)
			{
				BlackPieces.Add(piece);
			}
			else
			{
				WhitePieces.Add(piece);
			}
		}

		/// <summary>
		/// List.Remove removes only the first matching entry and does nothing if the piece is not
		/// listed.
		/// </summary>
		public void UnregisterPiece(global::Sytavio.CHE.BasePieceBehaviour piece)
		{
			if (piece.PieceColor == global::Sytavio.CHE.PieceColor.BLACK)
			{
				BlackPieces.Remove(piece);
			}
			else
			{
				WhitePieces.Remove(piece);
			}
		}

		public global::System.Collections.Generic.List<global::Sytavio.CHE.BasePieceBehaviour> GetWhitePieces()
		{
			return WhitePieces;
		}

		public global::System.Collections.Generic.List<global::Sytavio.CHE.BasePieceBehaviour> GetBlackPieces()
		{
			return BlackPieces;
		}

		/// <summary>
		/// Saves CurrentTile and StartingTile as they are at this moment; later moves of the piece
		/// do not update this entry.
		/// </summary>
		public void QueueReset(global::Sytavio.CHE.BasePieceBehaviour piece)
		{
			m_ResetQueue.Add(new global::Sytavio.CHE.ResetInfo
			{
				Piece = piece,
				OldTile = piece.CurrentTile,
				NewTile = piece.StartingTile
			});
		}

		public global::System.Collections.IEnumerator CO_ApplyResets(float delay)
		{
			// The tile list is taken before the wait, so tiles created during the delay are not
			// candidates.
			global::System.Collections.Generic.List<global::Sytavio.CHE.TileBehaviour> tiles = global::System.Linq.Enumerable.ToList(global::UnityEngine.Object.FindObjectsOfType<global::Sytavio.CHE.TileBehaviour>());
			global::System.Collections.Generic.HashSet<global::Sytavio.CHE.TileBehaviour> reservedTiles = new global::System.Collections.Generic.HashSet<global::Sytavio.CHE.TileBehaviour>();
			yield return new global::UnityEngine.WaitForSeconds(delay);
			// All old tiles are emptied before any placement. Otherwise a tile left by one piece
			// would still count as having a StartingPiece and be skipped by later free-tile
			// searches.
			foreach (global::Sytavio.CHE.ResetInfo item in m_ResetQueue)
			{
				if (item.OldTile != null)
				{
					item.OldTile.Piece = null;
					item.OldTile.StartingPiece = null;
				}
			}
			foreach (global::Sytavio.CHE.ResetInfo resetInfo in m_ResetQueue)
			{
				// Unity null check: pieces destroyed since they were queued are skipped.
				if (!(resetInfo.Piece == null))
				{
					if (resetInfo.Piece.ShouldFindItsOwnStartingPiece)
					{
						global::System.Collections.Generic.List<global::Sytavio.CHE.TileBehaviour> list = new global::System.Collections.Generic.List<global::Sytavio.CHE.TileBehaviour>();
						foreach (global::Sytavio.CHE.TileBehaviour item2 in tiles)
						{
							// A free tile must be landable, not a stock tile, have no
							// StartingPiece and not be claimed earlier in this pass.
							if (item2.CanBeLandedOn && !item2.IsStock && !(item2.StartingPiece != null) && !reservedTiles.Contains(item2))
							{
								list.Add(item2);
							}
						}
						if (list.Count == 0)
						{
							global::UnityEngine.Debug.LogError("No available tile to place piece");
							// A piece with nowhere to go keeps ShouldFindItsOwnStartingPiece set,
							// because continue skips the reset of that flag.
							continue;
						}
						global::Sytavio.CHE.TileBehaviour tileBehaviour = list[global::UnityEngine.Random.Range(0, list.Count)];
						reservedTiles.Add(tileBehaviour);
						tileBehaviour.Piece = resetInfo.Piece;
						tileBehaviour.StartingPiece = resetInfo.Piece;
						resetInfo.Piece.CurrentTile = tileBehaviour;
						resetInfo.Piece.StartingTile = tileBehaviour;
						resetInfo.Piece.transform.parent = tileBehaviour.PlaceToPutPieces;
						// The piece is reparented at once and then eased onto the tile by a
						// DOFollow tween of 0.5 that starts after a 0.5 s delay.
						global::DG.Tweening.TweenSettingsExtensions.SetDelay(DOTweenExtensions.DOFollow(resetInfo.Piece.transform, tileBehaviour.PlaceToPutPieces, 0.5f), 0.5f);
					}
					else if (resetInfo.NewTile != null)
					{
						// If another piece has already claimed this starting tile, the first free
						// tile in scene-search order is used instead. If there is none, the piece
						// is left where it is and keeps its flag.
						if (reservedTiles.Contains(resetInfo.NewTile))
						{
							global::Sytavio.CHE.TileBehaviour tileBehaviour2 = global::System.Linq.Enumerable.FirstOrDefault(tiles, (global::Sytavio.CHE.TileBehaviour t) => t.CanBeLandedOn && !t.IsStock && t.StartingPiece == null && !reservedTiles.Contains(t));
							if (tileBehaviour2 == null)
							{
								continue;
							}
							resetInfo.NewTile = tileBehaviour2;
							global::UnityEngine.Debug.LogError("Tile " + resetInfo.NewTile.name + " already reserved for another piece");
						}
						// The requested starting tile is not checked for a StartingPiece; only the
						// reservation set guards against two pieces landing on it.
						reservedTiles.Add(resetInfo.NewTile);
						resetInfo.NewTile.Piece = resetInfo.Piece;
						resetInfo.NewTile.StartingPiece = resetInfo.Piece;
						resetInfo.Piece.CurrentTile = resetInfo.NewTile;
						resetInfo.Piece.StartingTile = resetInfo.NewTile;
						resetInfo.Piece.transform.parent = resetInfo.NewTile.PlaceToPutPieces;
						global::DG.Tweening.TweenSettingsExtensions.SetDelay(DOTweenExtensions.DOFollow(resetInfo.Piece.transform, resetInfo.NewTile.PlaceToPutPieces, 0.5f), 0.5f);
					}
					// Runs for every non-null piece that was not skipped, including one with no
					// NewTile, which is not moved but loses the flag.
					resetInfo.Piece.ShouldFindItsOwnStartingPiece = false;
				}
			}
			// The queue is cleared after the loop, so entries that found no tile are dropped, not
			// retried.
			m_ResetQueue.Clear();
		}
	}
}
