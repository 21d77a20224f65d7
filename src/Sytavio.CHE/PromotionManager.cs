/*
 * Replaces a piece on its promotion tile with a newly spawned piece of a chosen type, keeping one
 * pending slot per side. Initialize stores the piece and tile for a side, and the matching promote
 * method later reads them, so Initialize must run first for that side. Promote handles the white
 * slot: it copies the old piece's states onto the new one, swaps the registration in PieceManager,
 * destroys the old object, raises the promotion events and passes the turn to the enemy.
 * PromoteEnemy does the same for the other slot, also swaps the entry in EnemyManager's list, and
 * gives the turn back to the player after half a second.
 */
namespace Sytavio.CHE
{
	public class PromotionManager : global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.PromotionManager>
	{
		/// <summary>
		/// The pending piece and tile for each side, filled by Initialize and read by the promote
		/// methods.
		/// </summary>
		[global::UnityEngine.SerializeField]
		private global::Sytavio.CHE.BasePieceBehaviour m_PieceToPromotePlayer;

		[global::UnityEngine.SerializeField]
		private global::Sytavio.CHE.TileBehaviour m_PromotionTilePlayer;

		[global::UnityEngine.SerializeField]
		private global::Sytavio.CHE.BasePieceBehaviour m_PieceToPromoteEnemy;

		[global::UnityEngine.SerializeField]
		private global::Sytavio.CHE.TileBehaviour m_PromotionTileEnemy;

		/// <summary>
		/// Gambit flags exposed through the properties below; in this class only the CEO flag is
		/// read, and it only hides the promotion icon.
		/// </summary>
		[global::UnityEngine.Header("GAMBIT SETTINGS")]
		[global::UnityEngine.SerializeField]
		private bool m_CeoGambitActivated;

		[global::UnityEngine.SerializeField]
		private bool m_RearActivated;

		[global::UnityEngine.SerializeField]
		private bool m_AnnaActivated;

		[global::UnityEngine.SerializeField]
		private bool m_ExcaliburGambitActivated;

		/// <summary>
		/// Raised near the end of Promote, after the new piece is registered and the old one is
		/// queued for destruction.
		/// </summary>
		public global::System.Action OnPromote;

		/// <summary>
		/// Receives the type read back from the spawned piece with GetPieceType(false), not the
		/// requested type.
		/// </summary>
		public global::System.Action<global::Sytavio.CHE.PieceType> OnPromotePlayer;

		/// <summary>
		/// This and PromotePlayerPiece fire at the very start of Promote, before the tutorial
		/// check, so listeners hear of a promotion even when it stops early.
		/// </summary>
		public global::System.Action<global::Sytavio.CHE.PieceType> PromotePlayerInto;

		public global::System.Action<global::Sytavio.CHE.BasePieceBehaviour> PromotePlayerPiece;

		public global::System.Action OnReachEndTile;

		public global::System.Action OnExcaliburGambit;

		public global::System.Action OnSellCEOGambit;

		public global::System.Action OnCEOGambitAppear;

		public global::System.Action OnSkipPromotionForRythm;

		public bool CEOGambitActivated
		{
			get
			{
				return m_CeoGambitActivated;
			}
			set
			{
				m_CeoGambitActivated = value;
			}
		}

		public bool ExcaliburGambitActivated
		{
			get
			{
				return m_ExcaliburGambitActivated;
			}
			set
			{
				m_ExcaliburGambitActivated = value;
			}
		}

		public bool RearActivated
		{
			get
			{
				return m_RearActivated;
			}
			set
			{
				m_RearActivated = value;
			}
		}

		public bool AnnaActivated
		{
			get
			{
				return m_AnnaActivated;
			}
			set
			{
				m_AnnaActivated = value;
			}
		}

		/// <summary>
		/// Routes by color: WHITE fills the player slot and any other color fills the enemy slot. A
		/// second call for the same side overwrites the earlier one.
		/// </summary>
		public void Initialize(global::Sytavio.CHE.BasePieceBehaviour pieceToPromote, global::Sytavio.CHE.TileBehaviour promotionTile)
		{
			if (pieceToPromote.PieceColor == global::Sytavio.CHE.PieceColor.WHITE)
			{
				m_PieceToPromotePlayer = pieceToPromote;
				m_PromotionTilePlayer = promotionTile;
			}
			else
			{
				m_PieceToPromoteEnemy = pieceToPromote;
				m_PromotionTileEnemy = promotionTile;
			}
		}

		public void Promote(global::Sytavio.CHE.PieceType pieceType)
		{
			PromotePlayerPiece?.Invoke(m_PieceToPromotePlayer);
			PromotePlayerInto?.Invoke(pieceType);
			// Before the playtest tutorial is done, only QUEEN goes on; choosing KNIGHT, for
			// example, returns here, so the old piece stays and no turn change happens.
			if (!global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ChessDataManager>.Instance.TutorialDonePlaytest && pieceType != global::Sytavio.CHE.PieceType.QUEEN)
			{
				return;
			}
			// The new piece takes the old piece's color and position and is parented under the
			// tile's PlaceToPutPieces.
			global::Sytavio.CHE.BasePieceBehaviour basePieceBehaviour = global::UnityEngine.Object.Instantiate(global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.Library>.Instance.GetPiece(pieceType, m_PieceToPromotePlayer.PieceColor), m_PieceToPromotePlayer.transform.position, global::UnityEngine.Quaternion.identity, m_PromotionTilePlayer.PlaceToPutPieces);
			basePieceBehaviour.GetComponent<global::Sytavio.CHE.PieceApparitionEffect>().PromotionAura();
			// Golden and phantom are exclusive in this chain, so golden wins if both are set.
			if (m_PieceToPromotePlayer.Modifier.IsGolden)
			{
				basePieceBehaviour.Modifier.TurnToGold();
				basePieceBehaviour.GetComponent<global::Sytavio.CHE.PieceVisualEffect>().TurnToGold();
			}
			else if (m_PieceToPromotePlayer.Modifier.IsPhantom)
			{
				basePieceBehaviour.Modifier.TurnToPhantom();
				basePieceBehaviour.GetComponent<global::Sytavio.CHE.PieceVisualEffect>().TurnToPhantom();
			}
			if (m_PieceToPromotePlayer.ShouldFindItsOwnStartingPiece)
			{
				basePieceBehaviour.ShouldFindItsOwnStartingPiece = true;
			}
			// Each counter is copied before its status is applied, so the new piece carries the
			// old piece's remaining count.
			if (m_PieceToPromotePlayer.Modifier.IsBenediction)
			{
				basePieceBehaviour.Modifier.BenedictionDurationCounter = m_PieceToPromotePlayer.Modifier.BenedictionDurationCounter;
				basePieceBehaviour.Modifier.Benediction();
			}
			if (m_PieceToPromotePlayer.Modifier.IsProtected)
			{
				basePieceBehaviour.Modifier.ProtectionDurationCounter = m_PieceToPromotePlayer.Modifier.ProtectionDurationCounter;
				basePieceBehaviour.Modifier.Protect();
			}
			if (m_PieceToPromotePlayer.Modifier.IsTrapped)
			{
				basePieceBehaviour.Modifier.TrapDurationCounter = m_PieceToPromotePlayer.Modifier.TrapDurationCounter;
				basePieceBehaviour.Modifier.Trap();
			}
			// War horse adds protection for a knight, or for any type once Pegasus is active; this
			// runs after the copied protection, so an already protected piece gets Protect again.
			if (global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.GambitManager>.Instance.WarHorseEnabled && (pieceType == global::Sytavio.CHE.PieceType.KNIGHT || global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.GambitManager>.Instance.PegasusActivated))
			{
				basePieceBehaviour.Modifier.Protect();
			}
			basePieceBehaviour.StartingTile = m_PieceToPromotePlayer.StartingTile;
			// The starting tile's back-reference is moved to the new piece; PromoteEnemy does not
			// do this.
			basePieceBehaviour.StartingTile.StartingPiece = basePieceBehaviour;
			basePieceBehaviour.CurrentTile = m_PieceToPromotePlayer.CurrentTile;
			// The swap is done before Destroy, so PieceManager never lists the destroyed piece.
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.PieceManager>.Instance.UnregisterPiece(m_PieceToPromotePlayer);
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.PieceManager>.Instance.RegisterPiece(basePieceBehaviour);
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ShockWaveManager>.Instance.StartWave(basePieceBehaviour.CurrentTile.GetWaveBehaviour(), 0.5f);
			global::Sytavio.Module.Audio.AudioManager.Play(global::Sytavio.Audio.AudioEvents.Promote, false, 0.9f, null, 0f, 0f);
			m_PromotionTilePlayer.Piece = basePieceBehaviour;
			// With the CEO gambit active the promotion icon is left hidden.
			if (!CEOGambitActivated)
			{
				basePieceBehaviour.Modifier.ShowPromotionIcon();
			}
			// Unity defers Destroy to the end of the frame, so the old piece is still readable by
			// the events below.
			Destroy(m_PieceToPromotePlayer.gameObject);
			OnPromote?.Invoke();
			OnPromotePlayer?.Invoke(basePieceBehaviour.GetPieceType(false));
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.BuildBalanceManager>.Instance.IncreaseGambitInfluence(global::Sytavio.CHE.Gambit_Focus.PROMOTION, 0.05f);
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.Core.GameManager>.Instance.InGame();
			// The enemy moves right away, with no delay, unlike the enemy path.
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.TurnManager>.Instance.EnemyTurn();
		}

		/// <summary>
		/// Has no tutorial gate and carries over only the trap and clock states; golden, phantom,
		/// benediction and protection are not copied for this side.
		/// </summary>
		public void PromoteEnemy(global::Sytavio.CHE.PieceType pieceType)
		{
			global::Sytavio.CHE.BasePieceBehaviour basePieceBehaviour = global::UnityEngine.Object.Instantiate(global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.Library>.Instance.GetPiece(pieceType, m_PieceToPromoteEnemy.PieceColor), m_PieceToPromoteEnemy.transform.position, global::UnityEngine.Quaternion.identity, m_PromotionTileEnemy.PlaceToPutPieces);
			global::Sytavio.CHE.PieceApparitionEffect component = basePieceBehaviour.GetComponent<global::Sytavio.CHE.PieceApparitionEffect>();
			component.PromotionAura();
			// The enemy's promotion effect is sped up.
			component.SpeedUpPromotionEnemy();
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.PieceManager>.Instance.UnregisterPiece(m_PieceToPromoteEnemy);
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.PieceManager>.Instance.RegisterPiece(basePieceBehaviour);
			if (m_PieceToPromoteEnemy.Modifier.IsTrapped)
			{
				basePieceBehaviour.Modifier.TrapDurationCounter = m_PieceToPromoteEnemy.Modifier.TrapDurationCounter;
				basePieceBehaviour.Modifier.Trap();
			}
			if (m_PieceToPromoteEnemy.EnemyAbilityModifier.IsClock)
			{
				basePieceBehaviour.EnemyAbilityModifier.CurrentClockCounter = m_PieceToPromoteEnemy.EnemyAbilityModifier.CurrentClockCounter;
				basePieceBehaviour.EnemyAbilityModifier.ClockBossPower(true);
			}
			basePieceBehaviour.StartingTile = m_PieceToPromoteEnemy.StartingTile;
			basePieceBehaviour.CurrentTile = m_PieceToPromoteEnemy.CurrentTile;
			basePieceBehaviour.Modifier.ShowPromotionIcon();
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.ShockWaveManager>.Instance.StartWave(basePieceBehaviour.CurrentTile.GetWaveBehaviour(), 0.5f);
			global::Sytavio.Module.Audio.AudioManager.Play(global::Sytavio.Audio.AudioEvents.Promote, false, 1.2f, null, 0f, 0f);
			m_PromotionTileEnemy.Piece = basePieceBehaviour;
			// The list entry is replaced so that EnemyManager works with the new piece rather than
			// the destroyed one.
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.EnemyManager>.Instance.EnemyPieces.Remove(m_PieceToPromoteEnemy);
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.EnemyManager>.Instance.EnemyPieces.Add(basePieceBehaviour);
			Destroy(m_PieceToPromoteEnemy.gameObject);
			// The coroutine runs on this component, so it stops if the component's GameObject is
			// deactivated before the delay ends.
			StartCoroutine(CO_PlayerCanPlay(0.5f));
		}

		/// <summary>
		/// Waits for the delay in scaled game time and then starts the player's turn.
		/// </summary>
		private global::System.Collections.IEnumerator CO_PlayerCanPlay(float delay)
		{
			yield return new global::UnityEngine.WaitForSeconds(delay);
			global::Sytavio.Core.SingletonMonoBehaviour<global::Sytavio.CHE.TurnManager>.Instance.PlayerTurn();
		}
	}
}
