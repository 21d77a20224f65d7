/*
 * Tracks, for one piece, how many captures it has made under the "no hero" strain and shows that
 * count on a canvas. When the count reaches the strain's limit, the piece is replaced after a
 * short delay by a random non-pawn piece of a different type and the same color. The new piece
 * takes over the old one's tile, starting tile, registration and modifiers. Start subscribes to
 * capture and state-change events and OnDestroy unsubscribes, so replacing the piece also removes
 * its handlers. Entering board placement or a win resets the count.
 */
using Sytavio.CHE;
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
public class NoHeroStrainBehaviour : MonoBehaviour
{
	#region Variables

	[Header("> Strains References")]
	[SerializeField] private Canvas m_StrainNoHero;
	[SerializeField] private TMP_Text m_TXT_NoHero;

	[SerializeField] private Color m_Default = Color.white;
	[SerializeField] private Color m_FeedbackColor = Color.red;

	[SerializeField] private int m_Counter = 0;
	[SerializeField] private GameObject m_PS_NoHeroExplosion;

	protected BasePieceBehaviour m_Piece;

    #endregion

    #region Gets / Sets

    public int Counter { get => m_Counter; set => m_Counter = value; }

    #endregion

    #region Methods

    #region Unity API

    private void Awake()
	{
		// Cached here because Start, Trigger and the coroutine all read it, so the same GameObject
		// must carry a BasePieceBehaviour.
		m_Piece = GetComponent<BasePieceBehaviour>();
	}

	private void Start()
	{
		// The counter canvas is shown only for non-black pieces while the strain is active.
		if (m_Piece.PieceColor == PieceColor.BLACK || !StrainManager.Instance.ActivatedStrain[Strain.NO_HERO])
		{
			m_StrainNoHero.enabled = false;
		}
		else
		{
			m_StrainNoHero.enabled =  true;
		}

		#region Add Subscription
		SelectionManager.Instance.OnCapture += Trigger;
		GameManager.Instance.onStateChanged += this.Behave;
        #endregion
    }

	private void Update()
	{
       
        if (GameManager.Instance.CurrentState != State.INGAME) return;

        #region Feedback

        // Pulses only when exactly one capture short: with a limit of 3 this happens at 2.
        // PingPong(Time.time * 4, 1) goes 0→1→0 every half second.
        if (Counter == StrainManager.Instance.NoMoreHeroesLimit - 1)
		{
			m_TXT_NoHero.color = Color.Lerp(m_Default, m_FeedbackColor, Mathf.PingPong(Time.time * 4, 1));
		}
        #endregion
    }

	private void OnDestroy()
    {
        #region Remove Subscription
        // Checked because the managers may already be destroyed during teardown.
        if (SelectionManager.Instance)
		{
			SelectionManager.Instance.OnCapture -= Trigger;
		}

        if (GameManager.Instance)
        {
            GameManager.Instance.onStateChanged -= this.Behave;
        }
        #endregion
    }
    #endregion

    #region Custom API

    private void Behave(State state)
    {
		if (state == State.BOARD_PLACEMENT ||
			state == State.WIN)
		{
			Counter = 0;
			m_TXT_NoHero.color = m_Default;
			UpdateUI();
		}
	}


    /// <summary>
    /// Trigger the behaviour of this strain
    /// </summary>
    /// <param name="piece"></param>
    private void Trigger(BasePieceBehaviour piece, BasePieceBehaviour __, TileBehaviour _)
    {
		if (!StrainManager.Instance.ActivatedStrain[Strain.NO_HERO]) return;

		// The capture event fires for every capture, so only captures made by this piece are
		// counted.
		if (piece != m_Piece) return;

		Counter++;
		UpdateUI();

		// With a limit of 3, the third capture makes the counter 3 and starts the replacement.
		if (Counter >= StrainManager.Instance.NoMoreHeroesLimit)
		{
			StartCoroutine(CO_TriggerNoHeroBehaviour());
		} 
	}

	private IEnumerator CO_TriggerNoHeroBehaviour()
	{
		yield return new WaitForSeconds(0.3f);

		// The type is any random type except pawn and this piece's own. The new piece is parented
		// under the current tile's placement transform.
		BasePieceBehaviour newPiece = Instantiate(SingletonMonoBehaviour<Library>.Instance.GetPiece(SingletonMonoBehaviour<PieceManager>.Instance.GetRandomPieceExceptPawnAnd(m_Piece.GetPieceType(true)), m_Piece.PieceColor), transform.position, Quaternion.identity, m_Piece.CurrentTile.PlaceToPutPieces);
		// Turns off the spawn animation so the swap is shown only by the explosion effect.
		newPiece.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;

		// Specific behaviour depending on modifier
		if (m_Piece.Modifier.IsGolden)
		{
			newPiece.Modifier.TurnToGold();
			newPiece.GetComponent<PieceVisualEffect>().TurnToGold();
		}
		else if (m_Piece.Modifier.IsPhantom)
		{
			newPiece.Modifier.TurnToPhantom();
			newPiece.GetComponent<PieceVisualEffect>().TurnToPhantom();
		}

		if (m_Piece.ShouldFindItsOwnStartingPiece)
		{
			newPiece.ShouldFindItsOwnStartingPiece = true;
		}

		if (m_Piece.Modifier.IsBenediction)
		{
			newPiece.Modifier.BenedictionDurationCounter = m_Piece.Modifier.BenedictionDurationCounter;	// Keeping the current duration counter of the benediction
			newPiece.Modifier.Benediction();
        }

		if (m_Piece.Modifier.IsProtected)
		{
			newPiece.Modifier.ProtectionDurationCounter = m_Piece.Modifier.ProtectionDurationCounter;   // Keeping the current duration counter of the protection
			newPiece.Modifier.Protect();
        }

		// Setting the newPiece tile to the m_Piece tile

		newPiece.StartingTile = m_Piece.StartingTile;
		// The starting tile now refers to the replacement instead of the piece about to be
		// destroyed.
		newPiece.StartingTile.StartingPiece = newPiece;
		newPiece.CurrentTile = m_Piece.CurrentTile;

		// Unregister and Register its new piece location before deleting it
		SingletonMonoBehaviour<PieceManager>.Instance.UnregisterPiece(m_Piece);
		// The registry is swapped before Destroy so the manager never holds the removed piece.
		SingletonMonoBehaviour<PieceManager>.Instance.RegisterPiece(newPiece);

		// Do shockwave
		SingletonMonoBehaviour<ShockWaveManager>.Instance.StartWave(newPiece.CurrentTile.GetWaveBehaviour(), 0.5f, 0);

		// The tile now points at the new piece before the old one is destroyed.
		m_Piece.CurrentTile.Piece = newPiece;

		// Play VFX and remove the old piece
		Instantiate(m_PS_NoHeroExplosion, newPiece.transform.position, Quaternion.identity);
		Destroy(m_Piece.gameObject);
	}

	/// <summary>
	/// Updating the UI of the behaviour
	/// </summary>
	private void UpdateUI()
	{
		m_TXT_NoHero.text = (Counter).ToString();
	}

	/// <summary>
	/// Initialize the strain
	/// </summary>
	/// <param name="captureValue"></param>
	public void Initialize(int captureValue)
	{
		// Sets the count directly and refreshes the text, without checking it against the limit.
		Counter = captureValue ;
		UpdateUI();
	}
    #endregion 

    #endregion
}
}
