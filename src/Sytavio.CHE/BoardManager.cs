/*
 * Builds and drives a chess-like board of five tile lines in Unity. It reacts to game-state
 * changes by building the board, tweening it between placement and shop positions, and spawning
 * the player's and the current wave's enemy pieces. Saved runs are restored from flat string
 * arrays: one array holds tile codes split by ':', and the other holds piece codes split by '_'.
 * Both index tiles row by row, 8 slots per line. Return from a stalemate reset clears every piece,
 * reloads the saved data through LoadManager and then re-enters board placement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;


namespace Sytavio.CHE
{
	public class BoardManager : SingletonMonoBehaviour<BoardManager>
	{
		#region Variables

		#region Settings

		[Header("Settings")]

		[SerializeField] private int m_LineCount = 5;
		[SerializeField] private Vector2 m_StartPosition = new Vector2(2f, 3f);
		[SerializeField] private Vector2 m_OffsetBetweenRaws = new Vector2(0f, 1f);
		/// <summary>
		/// Number of extra tile columns revealed so far, from 0 to 3; AddColumn and the saved-run
		/// CreateBoard both cap it there.
		/// </summary>
		[SerializeField] private int m_ColumnAdded;
		/// <summary>
		/// Horizontal shift added to m_DefaultOnWin whenever the board tweens to placement. It goes
		/// down by 0.42 per added column, so 2 columns give -0.84.
		/// </summary>
		[SerializeField] private float m_PlacementOffset = 0f;
		/// <summary>
		/// Base placement position of m_BoardToMove; every placement tween adds m_PlacementOffset
		/// along x to it.
		/// </summary>
		[SerializeField] private Vector3 m_DefaultOnWin = new Vector3(0f, -2f, 0f);
		/// <summary>
		/// Shop x positions indexed by ColumnAdded, so they must cover every column count from 0 to
		/// 3.
		/// </summary>
		[SerializeField] private float[] m_ShopPosition;

		#endregion

		#region References

		[Header("References")]

		[SerializeField] private Transform m_BoardParent;
		[SerializeField] private Transform m_BoardToMove;
		[SerializeField] private RawBehaviour m_Raw_1;
		[SerializeField] private RawBehaviour m_Raw_2;

		/// <summary>
		/// Filled by CreateBoard as [line, tile within line]. The first index runs over 5 lines and
		/// the second over 8 slots.
		/// </summary>
		[SerializeField] private TileBehaviour[,] m_Board;
		/// <summary>
		/// Starting cells for the player's pieces as (line, tile), used in order, one per piece.
		/// </summary>
		[SerializeField] private List<Vector2Int> m_DefaultStatPlaces;

		/// <summary>
		/// Raised after every enemy of the current wave has been spawned.
		/// </summary>
		public Action OnEnemyPiecesCreated;

		#endregion

		#region Animations

		[Header("Animations")]

		[SerializeField] private float m_DelayBetweenRaws = 0.4f;

		/// <summary>
		/// Instantiated lines in creation order; AddColumn walks this list to reveal columns.
		/// </summary>
		[SerializeField] private List<RawBehaviour> m_Raws = new List<RawBehaviour>();

		#endregion

		#endregion

		#region Accessors

		public TileBehaviour[,] Board { get => m_Board; set => m_Board = value; }
		public int ColumnAdded => m_ColumnAdded;
		/// <summary>
		/// Point 2 units above the board parent.
		/// </summary>
		public Vector3 BoardCenter => m_BoardParent.position + Vector3.up * 2;
		#endregion

		#region References

		/// <summary>
		/// Subscribes to the state and stalemate-reset events; OnDestroy removes both handlers.
		/// </summary>
		private void Start()
		{
			GameManager.Instance.onStateChanged += Behave;
			PatManager.Instance.OnResetPat += BackFromPat;
		}

		private void OnDestroy()
		{
			// The manager singletons may already be gone during teardown, so each is checked
			// before unsubscribing.
			if (GameManager.Instance) GameManager.Instance.onStateChanged -= Behave;
			if (PatManager.Instance) PatManager.Instance.OnResetPat -= BackFromPat;
		}

		#endregion

		#region System

		/// <summary>
		/// Dispatches on the new state together with GameManager.PreviousState. Branch order
		/// matters: the specific PIECE_SELECTION and LOAD_RUN transitions into BOARD_PLACEMENT are
		/// tested before the general BOARD_PLACEMENT case.
		/// </summary>
		private void Behave(State state)
		{
			// This snap happens before the early returns, so the board is reset even when the
			// change comes back from a pause or run-info screen.
			if (state == State.RESULT || state == State.PIECE_SELECTION)
			{
				m_BoardToMove.transform.DOKill();
				m_BoardToMove.transform.position = new Vector3(0, -2, 0);
			}

			// Returning from PAUSE or RUN_INFO must not replay board animations or spawn a wave
			// again.
			if (GameManager.Instance.PreviousState == State.PAUSE) return;
			if (GameManager.Instance.PreviousState == State.RUN_INFO) return;

			if (state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.PIECE_SELECTION)
			{
				StartCoroutine(CO_CreateBoard(0.5f));
				AudioManager.Play(Audio.AudioEvents.Placement_Begin_Small, delay: 0.5f);
			}
			else if (state == State.SHOP && GameManager.Instance.PreviousState == State.WIN)
			{
				// The shop x depends on how many columns are shown, so a wider board sits at a
				// different spot.
				var X = m_ShopPosition[ColumnAdded];
				m_BoardToMove.DOMove(new Vector3(X, -2f, 0f), 0.65f).SetEase(Ease.OutBack).SetDelay(0.1f);
			}
			else if (state == State.SHOP && GameManager.Instance.PreviousState == State.LOAD_RUN)
			{
				var X = m_ShopPosition[ColumnAdded];
				m_BoardToMove.DOMove(new Vector3(X, -2f, 0f), 0.65f).SetEase(Ease.OutBack).SetDelay(0.1f);
			}
			else if (state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.LOAD_RUN)
			{
				// A loaded run keeps its saved columns, so no column is added here; only a boss
				// level adds spawn delay.
				var Speed = 0f;
				var Delay = 0f;

                if (ChessDataManager.Instance.IsBossLevel) 
				{ 
					Delay += Library.Instance.BossCinematicDelay; 
					// These two bosses get 6 s more on top of the boss cinematic delay before
					// enemies appear.
					if (BossManager.Instance.Computer || BossManager.Instance.Deer) 
						Delay += 6f; 
				}

				TurnManager.Instance.CanPlay = true;
				m_BoardToMove.DOMove(m_DefaultOnWin + Vector3.right * m_PlacementOffset, 0.5f + Speed).SetEase(Ease.OutBack);
				StartCoroutine(CO_CreateCurrentWavePieces(0.5f + Speed + Delay));
				return;
			}
			else if (state == State.BOARD_PLACEMENT)
			{
				var OffsetSpeed = 0f;
				var OffsetDelay = 0f;

				if (!ChessDataManager.Instance.Pat)
				{
					// Every StepPerRound waves, except wave 0, a column is added and the tween
					// takes 2 s longer. For example, with a step of 5, wave 10 adds a column and
					// spawns after 0.5 + 2 s plus the inner 0.5 s wait. The boss delay is applied
					// only when no column is added, and neither happens after a stalemate.
					if (ChessDataManager.Instance.CurrentWave > 0 && ChessDataManager.Instance.CurrentWave % Library.Instance.StepPerRound == 0)
					{
						OffsetSpeed = 2f;
						AddColumn();
					}
					else if (ChessDataManager.Instance.IsBossLevel) 
					{ 
						OffsetDelay += Library.Instance.BossCinematicDelay; 
						if (BossManager.Instance.Computer || BossManager.Instance.Deer) 
							OffsetDelay += 6f; 
					}
				}

				TurnManager.Instance.CanPlay = true;
				m_BoardToMove.DOMove(m_DefaultOnWin + Vector3.right * m_PlacementOffset, 0.5f + OffsetSpeed).SetEase(Ease.OutBack);
				StartCoroutine(CO_CreateCurrentWavePieces(0.5f + OffsetSpeed + OffsetDelay));
			}
			else if (state == State.TILE_PLACEMENT)
			{
				m_BoardToMove.DOKill();
				m_BoardToMove.DOMove(m_DefaultOnWin + Vector3.right * m_PlacementOffset, 0.5f).SetEase(Ease.OutBack);
			}
			else if (state == State.SHOP && GameManager.Instance.PreviousState == State.TILE_PLACEMENT)
			{
				var X = m_ShopPosition[ColumnAdded];
				m_BoardToMove.DOMove(new Vector3(X, -2f, 0f), 0.65f).SetEase(Ease.OutBack);
			}
			else if (state == State.LOSE || state == State.RESULT)
			{
				// Clears the column shift so the next board starts centred; the column count
				// itself is reset only when a board is rebuilt.
				m_PlacementOffset = 0;
			}
		}

		/// <summary>
		/// With temporary bonus 2 active, three random special tiles are rolled and built through
		/// the string overload. That overload does not spawn pieces, so the player pieces are
		/// started here. The parameterless overload starts them itself.
		/// </summary>
		private IEnumerator CO_CreateBoard(float delay)
		{
			yield return new WaitForSeconds(delay);

			if (StrainManager.Instance.TemporaryBonus[2])
			{
				var tilesOnBoard = GrantRandomTiles();
				CreateBoard(tilesOnBoard);
				yield return new WaitForSeconds(.1f);

				StartCoroutine(CO_CreatePiecesForTheFirstTime());
			}
			else CreateBoard();
		}

		[ContextMenu("Create Board")]
		private void CreateBoard()
		{
			// A fresh board starts with no extra columns and no shift.
			m_ColumnAdded = 0;
			m_PlacementOffset = 0f;

			m_Raws.Clear();
			// Fixed 5×8 grid, independent of m_LineCount.
			m_Board = new TileBehaviour[5, 8];

			for (int lineIndex = 0; lineIndex < m_LineCount; ++lineIndex)
			{
				var choosenRaw = m_Raw_1;
				// Odd lines use the second line prefab, so the two prefabs alternate.
				if (lineIndex % 2 == 1) choosenRaw = m_Raw_2;

				RawBehaviour raw = Instantiate(choosenRaw, m_StartPosition - m_OffsetBetweenRaws * lineIndex, Quaternion.identity, m_BoardParent);
				raw.transform.name = "LINE_" + lineIndex;
				raw.Initialize(lineIndex, lineIndex * m_DelayBetweenRaws, -1f - (lineIndex / 10f));
				m_Raws.Add(raw);

				int tileIndex = 0;

				foreach (var visualTile in raw.TileVisuals)
				{
					TileBehaviour tile = visualTile.GetComponent<TileBehaviour>();
					m_Board[lineIndex, tileIndex] = tile;
					tileIndex++;

					if (lineIndex == 0)
					{
						tile.IsEnd = true;
						tile.PromoteColor = PieceColor.WHITE;
					}
					else if (lineIndex == 4)
					{
						tile.IsEnd = true;
						tile.PromoteColor = PieceColor.BLACK;
					}

					//WAVE SPAWN RULE 
					if (lineIndex >= m_LineCount - 2) tile.CanBeUsedForFormation = true;


					// Enemies may land only on the last two lines, or only on the very last line
					// when the FIRST_RAW strain is active.
					if (StrainManager.Instance.ActivatedStrain[Strain.FIRST_RAW])
					{
						if (lineIndex >= m_LineCount - 1)
							tile.CanBeLandedOn = true;
					}
					else
					{
						if (lineIndex >= m_LineCount - 2)
							tile.CanBeLandedOn = true;
					}
				}
			}

			m_BoardToMove.position = m_DefaultOnWin + Vector3.right * m_PlacementOffset;

			StartCoroutine(CO_CreatePiecesForTheFirstTime());
		}

		/// <summary>
		/// Rebuilds the board from a saved tile array read in the same line-by-line order as
		/// tileCount. Any existing lines are destroyed first. Pieces are not spawned here.
		/// </summary>
		public void CreateBoard(string[] tilesOnBoard, bool instant = false)
		{
			for (int i = m_BoardParent.childCount - 1; i >= 0; i--)
				Destroy(m_BoardParent.GetChild(i).gameObject);

			m_Raws.Clear();
			m_Board = new TileBehaviour[5, 8];

			int cca = 0;
			// In the shop the wave counter has already moved on, so one is subtracted. For
			// example, wave 12 in the shop gives (12 - 1) / 5 = 2 columns and an offset of -0.84.
			// Wave 0 in the shop gives -1 / 5, which truncates to 0.
			if (DataManager.Instance.Data.CurrentRunState == State.SHOP) cca = -1;
			m_ColumnAdded = (DataManager.Instance.Data.CurrentWave + cca) / 5;
			if (ColumnAdded > 3) m_ColumnAdded = 3;
			m_PlacementOffset = -0.42f * ColumnAdded;
			int tileCount = 0;
			for (int lineIndex = 0; lineIndex < m_LineCount; ++lineIndex)
			{
				RawBehaviour choosenRaw = m_Raw_1;
				if (lineIndex % 2 == 1) choosenRaw = m_Raw_2;

				RawBehaviour raw = Instantiate(
					choosenRaw,
					m_StartPosition - m_OffsetBetweenRaws * lineIndex,
					Quaternion.identity,
					m_BoardParent
				);

				// Forces the local x from the line index while keeping the prefab's local y.
				raw.transform.localPosition = new Vector2(m_StartPosition.x - (m_OffsetBetweenRaws.x * lineIndex), raw.transform.localPosition.y);

				raw.transform.name = "LINE_" + lineIndex;
				// Extra columns are set on each line before Initialize so that the line is built
				// at the restored width.
				raw.VisibleTile += ColumnAdded;
				raw.Initialize(lineIndex, lineIndex * m_DelayBetweenRaws, -1f - (lineIndex / 10f), instant);
				m_Raws.Add(raw);

				int tileIndex = 0;

				foreach (var visualTile in raw.TileVisuals)
				{
					TileBehaviour tile = visualTile.GetComponent<TileBehaviour>();
					m_Board[lineIndex, tileIndex] = tile;
					tileIndex++;

					if (lineIndex == 0)
					{
						tile.IsEnd = true;
						tile.PromoteColor = PieceColor.WHITE;
					}
					else if (lineIndex == 4)
					{
						tile.IsEnd = true;
						tile.PromoteColor = PieceColor.BLACK;
					}

					//WAVE SPAWN RULE 
					if (lineIndex >= m_LineCount - 2) tile.CanBeUsedForFormation = true;

					if (StrainManager.Instance.ActivatedStrain[Strain.FIRST_RAW])
					{
						if (lineIndex >= m_LineCount - 1)
							tile.CanBeLandedOn = true;
					}
					else
					{
						if (lineIndex >= m_LineCount - 2)
							tile.CanBeLandedOn = true;
					}


					// Tile code format is kind[:state[:exhaust]], for example "G:F:U". An empty
					// entry leaves a plain tile.
					string tilesString = tilesOnBoard[tileCount];
					if (!string.IsNullOrEmpty(tilesString))

					{
						var parts = tilesString.Split(':');

						if (parts.Length == 1)
						{
							switch (parts[0])
							{
								case "H":
									tile.TurnToHunter(false);
									break;
								case "G":
									tile.TurnToGold(false);
									break;
								case "B":
									tile.TurnToBenediction(false);
									break;
								case "P":
									tile.TurnToShield(false);
									break;
								case "X":
									tile.TurnToPhantom(false);
									break;
								case "S":
									if (GameManager.Instance.CurrentState == State.LOAD_RUN &&
										DataManager.Instance.Data.CurrentRunState == State.BOARD_PLACEMENT)
									{
										// When a run saved during BOARD_PLACEMENT is loaded, a
										// cursed marker is blanked in the caller's array and the
										// tile is not cursed.
										tilesOnBoard[tileCount] = "";
									}
									else
									{
										tile.TurnToCursed(false);
									}
									break;
								case "F":
									tile.HasFell = true;
									tile.TileVisual.SetUpAsFall();
									break;
								case "C":
									// A lone "C" goes through CrumbleManager. In the two- and
									// three-part forms, "C" calls tile.Crumble directly.
									CrumbleManager.Instance.CrumblerEffect(tile);
									break;
							}
						}
						else if (parts.Length == 2)
						{
							switch (parts[0])
							{
								case "H":
									tile.TurnToHunter(false);
									break;
								case "G":
									tile.TurnToGold(false);
									break;
								case "B":
									tile.TurnToBenediction(false);
									break;
								case "P":
									tile.TurnToShield(false);
									break;
								case "X":
									tile.TurnToPhantom(false);
									break;
								case "S":
									if (GameManager.Instance.CurrentState == State.LOAD_RUN &&
									DataManager.Instance.Data.CurrentRunState == State.BOARD_PLACEMENT)
									{
										tilesOnBoard[tileCount] = "";
									}
									else
									{
										tile.TurnToCursed(false);
									}
									break;
							}

							// In the two-part form the second part is either fall, crumble, or
							// power-used, never more than one.
							if (parts[1] == "F")
							{
								tile.HasFell = true;
								tile.TileVisual.SetUpAsFall();
							}
							else if (parts[1] == "C")
							{
								tile.Crumble();
							}
							else if (parts[1] == "U" && StrainManager.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
							{
								tile.PowerUsed = true;
								tile.InitializePowerUsed();
							}
						}
						else if (parts.Length == 3)
						{
							switch (parts[0])
							{
								case "H":
									tile.TurnToHunter(false);
									break;
								case "G":
									tile.TurnToGold(false);
									break;
								case "B":
									tile.TurnToBenediction(false);
									break;
								case "P":
									tile.TurnToShield(false);
									break;
								case "X":
									tile.TurnToPhantom(false);
									break;
								case "S":
									if (GameManager.Instance.CurrentState == State.LOAD_RUN &&
									DataManager.Instance.Data.CurrentRunState == State.BOARD_PLACEMENT)
									{
										tilesOnBoard[tileCount] = "";
									}
									else
									{
										tile.TurnToCursed(false);
									}
									break;
							}

							if (parts[1] == "F")
							{
								tile.HasFell = true;
								tile.TileVisual.SetUpAsFall();
							}
							else if (parts[1] == "C")
							{
								tile.Crumble();
							}

							// In the three-part form the exhaust flag is read separately, so it
							// can combine with a fall or crumble state.
							if (parts[2] == "U" && StrainManager.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
							{
								tile.PowerUsed = true;
								tile.InitializePowerUsed();
							}
						}
					}

					tileCount++;
				}
			}

			m_BoardToMove.position = m_DefaultOnWin + Vector3.right * m_PlacementOffset;

		}


		/// <summary>
		/// Public entry that runs CO_LoadPieces as a coroutine; backFromPat switches the source to
		/// the stalemate snapshot.
		/// </summary>
		public void LoadPiecesOnBoard(float delay = 2f, bool showAnimation = true, bool backFromPat = false, bool instant = false)
		{
			StartCoroutine(CO_LoadPieces(delay, showAnimation, backFromPat, instant));
		}

		/// <summary>
		/// Waits 2 s so the lines finish appearing, then places the player's pieces at 0.2 s
		/// intervals. After 1 s more it spawns the enemy wave.
		/// </summary>
		private IEnumerator CO_CreatePiecesForTheFirstTime()
		{
			yield return new WaitForSeconds(2f);

			int index = 0;
			List<Vector2Int> defaultPlaces = m_DefaultStatPlaces;

			// DIFFICULT_START keeps only default places 0 and 2, so at most two pieces have a
			// cell.
			if (StrainManager.Instance.ActivatedStrain[Strain.DIFFICULT_START])
			{
				defaultPlaces = new List<Vector2Int>();
				defaultPlaces.Add(m_DefaultStatPlaces[0]);
				defaultPlaces.Add(m_DefaultStatPlaces[2]);
			}

			foreach (var playerPiece in PieceManager.Instance.Pieces)
			{
				yield return new WaitForSeconds(.2f);
				AudioManager.Play(Audio.AudioEvents.Apparition);

				BasePieceBehaviour newPiece = Instantiate(
					Library.Instance.GetPiece(playerPiece, PieceColor.WHITE),
					Board[defaultPlaces[index].x, defaultPlaces[index].y].PlaceToPutPieces.position,
					Quaternion.identity,
					Board[defaultPlaces[index].x, defaultPlaces[index].y].PlaceToPutPieces
				);
				Board[defaultPlaces[index].x, defaultPlaces[index].y].Piece = newPiece;
                newPiece.InStock = false;
				newPiece.CurrentTile = Board[defaultPlaces[index].x, defaultPlaces[index].y];

				ShockWaveManager.Instance.StartWave(newPiece.CurrentTile.GetWaveBehaviour(), .2f);
				index++;
			}

			yield return new WaitForSeconds(1f);

			CreateCurrentWavePieces();
		}

		private IEnumerator CO_LoadPieces(float delay = 2f, bool showAnimation = true, bool backFromPat = false, bool instant = false)
		{
			Debug.Log("INSTANT : " + instant);
			if (!instant) yield return new WaitForSeconds(delay);

			var pieces = DataManager.Instance.Data.PiecesOnBoard;
			if (backFromPat)
				pieces = DataManager.Instance.Data.Pat_PiecesOnBoard;

			int tileIndex = -1;

			foreach (var tile in pieces)
			{
				// The index is advanced before the empty check so that blank slots still take a
				// position.
				tileIndex++;
				if (string.IsNullOrEmpty(tile)) continue;

				var parts = tile.Split('_');
				if (parts.Length == 0)
					continue;

				// Unknown type letters fall back to a pawn.
				PieceType type = parts[0] switch
				{
					"P" => PieceType.PAWN,
					"R" => PieceType.ROOK,
					"N" => PieceType.KNIGHT,
					"B" => PieceType.BISHOP,
					"K" => PieceType.KING,
					"Q" => PieceType.QUEEN,
					_ => PieceType.PAWN
				};

				PieceColor color = ParseColorFromParts(parts);

				if (!instant) yield return new WaitForSeconds(.1f);

				if (showAnimation)
				{
					AudioManager.Play(Audio.AudioEvents.Apparition);
				}

				int x = tileIndex / 8;
				int y = tileIndex % 8;

				BasePieceBehaviour newPiece = Instantiate(
					Library.Instance.GetPiece(type, color),
					Board[x, y].PlaceToPutPieces.position,
					Quaternion.identity,
					Board[x, y].PlaceToPutPieces
				);

				// With animation off, the prefab's appearance effect is disabled; only white
				// pieces get a shock wave.
				if (!showAnimation)
				{
					newPiece.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
				}
				else if (color == PieceColor.WHITE)
				{
					ShockWaveManager.Instance.StartWave(Board[x, y].GetWaveBehaviour(), .2f);
				}

				Board[x, y].Piece = newPiece;
				newPiece.InStock = false;
				newPiece.CurrentTile = Board[x, y];

				foreach (var part in parts.Skip(1))
				{
					// Plain colour tags carry no modifier. "WG" and "WX" also set golden or
					// phantom.
					if (part == "W" || part == "B")
						continue;

					int value = 0;

					if (part == "WG")
					{
						newPiece.Modifier.IsGolden = true;
						newPiece.VisualEffect.TurnToGold();
					}
					else if (part == "WX")
					{
						newPiece.Modifier.IsPhantom = true;
						newPiece.VisualEffect.TurnToPhantom();
					}

					if (part.StartsWith("PROMOTED:"))
					{
						newPiece.Modifier.ShowPromotionIcon();
					}
					else if (part.StartsWith("PROTECT:") && !parts.Contains("E") && !parts.Any(p => p.StartsWith("STASIS:")))
					{
						if (int.TryParse(part.Split(':')[1], out int protection))
						{
							newPiece.Modifier.ProtectInstant(protection);
						}
					}
					else if (part.StartsWith("BLESS:"))
					{
						if (int.TryParse(part.Split(':')[1], out int benediction))
						{
							newPiece.Modifier.BenedictionInstant(benediction);
						}
					}
					else if (part.StartsWith("TRAP:"))
					{
						if (int.TryParse(part.Split(':')[1], out int trap))
						{
							newPiece.Modifier.TrapInstant(trap);
						}
					}
					else if (part.StartsWith("STASIS:"))
					{
						// Restores the stasis power together with its remaining counter value.
						if (int.TryParse(part.Split(':')[1], out int stasis))
						{
							newPiece.EnemyAbilityModifier.ClockBossPower(true);
							newPiece.EnemyAbilityModifier.CurrentClockCounter = stasis;
						}
					}
					else if (part.StartsWith("StartingTile:"))
					{
						string value2 = part.Substring("StartingTile:".Length);
						string[] parts2 = value2.Split(',');
						if (parts2.Length == 2 &&
							int.TryParse(parts2[0], out int x2) &&
							int.TryParse(parts2[1], out int y2))
						{
							// Coordinates outside the grid are logged and ignored.
							if (x2 >= 0 && x2 < Board.GetLength(0) &&
								y2 >= 0 && y2 < Board.GetLength(1))
							{
								newPiece.StartingTile = Board[x2, y2];
							}
							else
							{
								Debug.LogWarning($"Position StartingTile ({x2},{y2}) invalide !");
							}
						}
					}
					else if (part == "E")
					{
						newPiece.EnemyAbilityModifier.Boss();
					}
					else if (part == "C")
					{
						newPiece.EnemyAbilityModifier.Crumbler();
					}
					else if (part == "I")
					{
						newPiece.EnemyAbilityModifier.Invoker();
					}
					else if (part == "M")
					{
						newPiece.EnemyAbilityModifier.Magician();
					}
					else if (int.TryParse(part, out value))
					{
						newPiece.GetComponent<NoHeroStrainBehaviour>().Initialize(value);
					}
				}

				if (backFromPat)
				{
					if (BossManager.Instance.Computer)
					{
						newPiece.Modifier.GlitchEffect();

					}

				}
			}
		}

		/// <summary>
		/// Reads the second part as the colour tag. A missing or unknown tag logs a warning and
		/// yields white.
		/// </summary>
		private PieceColor ParseColorFromParts(string[] parts)
		{
			if (parts.Length > 1)
			{
				if (parts[1] == "W" || parts[1] == "WG" || parts[1] == "WX")
					return PieceColor.WHITE;
				else if (parts[1] == "B" || parts[1] == "BG")
					return PieceColor.BLACK;
			}

			Debug.LogWarning("No color tag found, defaulting to WHITE.");
			return PieceColor.WHITE;

		}

		[ContextMenu("Add next column")]
		public void AddColumn()
		{
			// Stops at 3 columns. Each call reveals one column on every line and shifts the board
			// by -0.42.
			if (m_ColumnAdded > 2) return;
			m_ColumnAdded++;
			m_PlacementOffset -= .42f;

			foreach (var raw in m_Raws)
			{
				raw.ShowNextColumn();
			}

			// Kills any running move first so the new tween does not fight an older one.
			m_BoardToMove.DOKill();
			m_BoardToMove.DOMove(m_DefaultOnWin +
				Vector3.right * m_PlacementOffset, 0.65f).SetEase(Ease.OutBack);
		}

		private IEnumerator CO_CreateCurrentWavePieces(float delay)
		{
			yield return new WaitForSeconds(delay);

			CreateCurrentWavePieces();
		}

		public void CreateCurrentWavePieces()
		{
			StartCoroutine(CO_CreateCurrentWavePieces());
		}

		/// <summary>
		/// Spawns each enemy of the current wave after 0.5 s, then one every 0.1 s, and raises
		/// OnEnemyPiecesCreated at the end.
		/// </summary>
		private IEnumerator CO_CreateCurrentWavePieces()
		{
			yield return new WaitForSeconds(0.5f);

			for (int pieceIndex = 0; pieceIndex < WaveManager.Instance.Waves[ChessDataManager.Instance.CurrentWave].Pieces.Length; pieceIndex++)
			{
				yield return new WaitForSeconds(0.1f);

				Vector2Int coordinate = WaveManager.Instance.Waves[ChessDataManager.Instance.CurrentWave].Position[pieceIndex];
				PieceType enemyPieceType = WaveManager.Instance.Waves[ChessDataManager.Instance.CurrentWave].Pieces[pieceIndex];

				// Wave positions are (tile, line), so the board is indexed [y, x]. A missing tile
				// ends the whole coroutine without raising OnEnemyPiecesCreated.
				if (Board[coordinate.y, coordinate.x] == null || Board[coordinate.y, coordinate.x].PlaceToPutPieces == null)
					yield break;

				AudioManager.Play(Audio.AudioEvents.Apparition);

				BasePieceBehaviour newEnemyPiece = Instantiate(
					Library.Instance.GetPiece(enemyPieceType, PieceColor.BLACK),
					Board[coordinate.y, coordinate.x].PlaceToPutPieces.position,
					Quaternion.identity,
					Board[coordinate.y, coordinate.x].PlaceToPutPieces
				);

				Board[coordinate.y, coordinate.x].Piece = newEnemyPiece;
				newEnemyPiece.CurrentTile = Board[coordinate.y, coordinate.x];

				PieceState state = WaveManager.Instance.Waves[ChessDataManager.Instance.CurrentWave].State[pieceIndex];

				// Any special state — boss, magician, invoker or crumbler — counts as powerful and
				// passes 0.4 instead of 0.2 to the shock wave.
				bool isPowerfull = false;
				if (state == PieceState.BOSS)
				{
					isPowerfull = true;
					newEnemyPiece.EnemyAbilityModifier.Boss();

				}
				if (state == PieceState.MAGICIAN)
				{
					isPowerfull = true;
					newEnemyPiece.EnemyAbilityModifier.Magician();
				}
				if (state == PieceState.INVOKER)
				{
					isPowerfull = true;
					newEnemyPiece.EnemyAbilityModifier.Invoker();
				}
				if (state == PieceState.CRUMBLER)
				{
					isPowerfull = true;
					newEnemyPiece.EnemyAbilityModifier.Crumbler();
				}

				if (isPowerfull)
				{
					ShockWaveManager.Instance.StartWave(newEnemyPiece.CurrentTile.GetWaveBehaviour(), .4f);
				}
				else
				{
					ShockWaveManager.Instance.StartWave(newEnemyPiece.CurrentTile.GetWaveBehaviour(), .2f);
				}
			}

			OnEnemyPiecesCreated?.Invoke();
		}


		/// <summary>
		/// Both player-piece queries defer to PieceManager's white pieces.
		/// </summary>
		public int GetPlayerPiecesInBoardCount()
		{
			return PieceManager.Instance.GetWhitePieces().Count;
		}

		public List<BasePieceBehaviour> GetPlayerPiecesInBoard()
		{
			return PieceManager.Instance.GetWhitePieces();
		}

		[ContextMenu("Clear Board")]
		public void ClearBoard()
		{
			// Walks children backwards while destroying them. Destroy takes effect at the end of
			// the frame.
			for (int i = m_BoardParent.childCount - 1; i >= 0; i--)
				Destroy(m_BoardParent.GetChild(i).gameObject);
		}

		/// <summary>
		/// Destroys every piece in the scene and frees its tile, then resets the stock. Black
		/// pieces find their tile by a 2D raycast along +z on layer 6 and are removed from the
		/// enemy list.
		/// </summary>
		private void _ResetPlayerPosition()
		{
			foreach (var piece in FindObjectsByType<BasePieceBehaviour>(FindObjectsSortMode.None))
			{
				if (piece.PieceColor == PieceColor.BLACK)
				{
					RaycastHit2D hit = Physics2D.Raycast(
						piece.transform.position,
						Vector3.forward,
						20f,
						1 << 6 // Tile layer
					);

					if (hit.transform)
					{
						TileBehaviour tile = hit.transform.GetComponent<TileBehaviour>();
						tile.Piece = null;
					}

					EnemyManager.Instance.EnemyPieces.Remove(piece);
				}
				else
				{
					if (piece.CurrentTile != null)
						piece.CurrentTile.Piece = null;
				}

				Destroy(piece.gameObject);
			}

			StockManager.Instance.Reset();
		}

		private void BoardPlacementState()
		{
			GameManager.Instance.BoardPlacement();
		}

		public void BackFromPat()
		{
			StartCoroutine(CO_BackFromPat());
		}

		/// <summary>
		/// The one-frame yield lets the destroyed pieces go before the saved board, gambits, stock
		/// and pieces are reloaded. After 1 s it re-enters board placement.
		/// </summary>
		private IEnumerator CO_BackFromPat()
		{
			_ResetPlayerPosition();
			yield return null;

			// BOARD FIRST
			LoadManager.Instance.LoadBoardInstant();
			LoadManager.Instance.LoadGambits();

			LoadManager.Instance.LoadPiecesOnStock(true);
			LoadManager.Instance.LoadPiecesOnBoardInstant(true);

			ChessDataManager.Instance.LoadData();

			yield return new WaitForSeconds(1f);

			BoardPlacementState();
		}
		/// <summary>
		/// Rolls random cells and tile kinds until 3 distinct cells hold a special tile. It also
		/// stops after 100 rolls land on an already-filled cell. The index column * 8 + row uses
		/// the same 8-slot line layout, so column 2, row 3 gives slot 19.
		/// </summary>
		private string[] GrantRandomTiles()
		{
			string[] tilesOnBoard = new string[40];
			int width = 5;
			int height = 5;
			int tilesCount = 100;
			int checksCount = 0;

			int grantedTile = 0;

			while (checksCount < tilesCount)
			{
				int row = ChessDataManager.Instance.GetRandomOccurrence("RANDOM_TILE_BONUS_X", 0, width, -1);
				int column = ChessDataManager.Instance.GetRandomOccurrence("RANDOM_TILE_BONUS_Y", 0, height, -1);
				int type = ChessDataManager.Instance.GetRandomOccurrence("RANDOM_TILE_BONUS_TYPE", 0, 4, -1);

				int gridIndex = column * 8 + row;

				if (!string.IsNullOrEmpty(tilesOnBoard[gridIndex]))
				{
					checksCount++;
					continue;
				}

				switch (type)
				{
					case 0: tilesOnBoard[gridIndex] = "G"; break;
					case 1: tilesOnBoard[gridIndex] = "B"; break;
					case 2: tilesOnBoard[gridIndex] = "P"; break;
					case 3: tilesOnBoard[gridIndex] = "H"; break;
					case 4: tilesOnBoard[gridIndex] = "X"; break;
				}

				grantedTile++;
				if (grantedTile >= 3)
				{
					// The rolled tiles are also stored as the run's saved tile array.
					DataManager.Instance.Data.TilesOnBoard = tilesOnBoard;
					return tilesOnBoard;
				}
			}

			Debug.Log("ERROR");
			DataManager.Instance.Data.TilesOnBoard = tilesOnBoard;
			return tilesOnBoard;
		}

		#endregion
	}
}
