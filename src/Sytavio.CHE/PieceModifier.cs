/*
 * Holds a piece's status effects: timed ones (shield, blessing, trap), chaos marks lasting one
 * turn, and standing ones (gold, phantom, glitch, promotion). A timed effect's Show method resets
 * its counter and, only when the flag was off, subscribes its Hide method to OnPlayerTurn. Each
 * player turn adds one to the counter, and at the threshold the effect clears and unsubscribes.
 * The threshold is one turn higher when the matching gambit is active. Instant variants preset the
 * counter so fewer turns remain. ResetStatus ends gold, blessing and shield over about a second
 * using coroutines, and OnDestroy detaches every handler.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PieceModifier : MonoBehaviour
    {
        private BasePieceBehaviour m_Piece = null;

        [SerializeField] private bool m_IsPromoted = false;
        [SerializeField] private bool m_IsProtected = false;
        [SerializeField] private bool m_IsGolden = false;
        [SerializeField] private bool m_IsBenediction = false;
        [SerializeField] private bool m_IsTrapped = false;
        [SerializeField] private bool m_IsGlitching = false;
        [SerializeField] private bool m_IsPhantom = false;
        [SerializeField] private bool m_IsChaos = false;
        [SerializeField] private bool m_IsChaosBlocked = false;

        /// <summary>
        /// Player turns counted since each timed effect was shown, compared against the thresholds
        /// in the Hide methods.
        /// </summary>
        int m_ProtectionDurationCounter = 0;
        int m_BenedictionDurationCounter = 0;
        int m_TrapDurationCounter = 0;

        #region GETTERS
        public bool IsProtected { get => m_IsProtected; set => m_IsProtected = value; }
        public bool IsGolden { get => m_IsGolden; set => m_IsGolden = value; }
        public bool IsPhantom { get => m_IsPhantom; set => m_IsPhantom = value; }
        public bool IsBenediction { get => m_IsBenediction; set => m_IsBenediction = value; }
        public bool IsTrapped { get => m_IsTrapped; set => m_IsTrapped = value; }
        public bool IsChaos { get => m_IsChaos; set => m_IsChaos = value; }
        public bool IsChaosBlocked { get => m_IsChaosBlocked; set => m_IsChaosBlocked = value; }
        public bool IsGlitching => m_IsGlitching;
        public bool IsPromoted => m_IsPromoted;
        public int ProtectionDurationCounter { get => m_ProtectionDurationCounter; set => m_ProtectionDurationCounter = value; }
        public int BenedictionDurationCounter { get => m_BenedictionDurationCounter; set => m_BenedictionDurationCounter = value; }
        public int TrapDurationCounter { get => m_TrapDurationCounter; set => m_TrapDurationCounter = value; }
        #endregion

        private void Awake()
        {
            m_Piece = GetComponent<BasePieceBehaviour>();
        }
        private void OnDestroy()
        {
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= HideShieldIcon;
                TurnManager.Instance.OnPlayerTurn -= HideBenedictionIcon;
                TurnManager.Instance.OnPlayerTurn -= HideTrapIcon;
                TurnManager.Instance.OnPlayerTurn -= RemoveChaosSelected;
                TurnManager.Instance.OnPlayerTurn -= RemoveChaosNotSelected;
            }
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnTryToPlayBlockedPiece -= CantPlayChaosEffect;
            }
        }

        /// <summary>
        /// Ends statuses after use. A golden piece plays its effect, spawns 3 coin visuals and adds
        /// 2 coins, then keeps its gold if PieceManager asks, otherwise loses it after 1 s.
        /// </summary>
        public void ResetStatus()
        {
            if (IsGolden)
            {
                m_Piece.VisualEffect.GoldEffect();
                MoneyAnimationManager.Instance.SpawnMoney(transform, 3);
                ChessDataManager.Instance.IncreaseCoin(2);
                if (PieceManager.Instance.KeepGoldenPiece)
                    PieceManager.Instance.OnKeepGoldenPiece?.Invoke();
                else
                    StartCoroutine(CO_RemoveGold(1f));
            }
            if (IsBenediction)
            {
                // Setting 1000 puts the counter past any threshold, so the next
                // HideBenedictionIcon call, whether from a turn or the 1 s coroutine, clears the
                // blessing.
                BenedictionDurationCounter = 1000;
                StartCoroutine(CO_RemoveBenediction(1f));
                StartCoroutine(CO_HideBenedictionIcon(1f));
            }
            if (IsProtected)
            {
                ProtectionDurationCounter = 1000;
                // The coroutine calls HideShieldIcon directly, so the shield clears even when
                // protection was set without a turn subscription, as the boss and clock roles do.
                StartCoroutine(CO_HideShieldIcon(1f));
            }
            // At 1.1 s this runs after the 1 s hide coroutines, returning both counters to zero
            // for the next application.
            StartCoroutine(CO_ResetBuffs(1.1f));
        }

        protected IEnumerator CO_HideBenedictionIcon(float delay)
        {
            yield return new WaitForSeconds(delay);
            HideBenedictionIcon();
        }
        protected IEnumerator CO_HideShieldIcon(float delay)
        {
            yield return new WaitForSeconds(delay);
            HideShieldIcon();
        }

        IEnumerator CO_ResetBuffs(float delay)
        {
            yield return new WaitForSeconds(delay);
            ProtectionDurationCounter = 0;
            BenedictionDurationCounter = 0;
        }

        #region SHOW AND HIDE ICONS
        /// <summary>
        /// Reapplying a blessing restarts its countdown, and the flag guard keeps
        /// HideBenedictionIcon from being subscribed twice.
        /// </summary>
        private void ShowBenedictionIcon()
        {
            BenedictionDurationCounter = 0;
            m_Piece.VisualEffect.ShowBenediction();
            if (m_IsBenediction) return;
            m_IsBenediction = true;
            TurnManager.Instance.OnPlayerTurn += HideBenedictionIcon;
        }
        /// <summary>
        /// Lasts one player turn, or two with the priest gambit. For example, with the gambit the
        /// counter goes 1 (below 2), then 2, which clears the blessing.
        /// </summary>
        private void HideBenedictionIcon()
        {
            int _OffsetTurn = 0;
            if (GambitManager.Instance.PriestGambit)
                _OffsetTurn = 1;
            BenedictionDurationCounter++;
            if (BenedictionDurationCounter >= 1 + _OffsetTurn)
            {
                BenedictionDurationCounter = 0;
                TurnManager.Instance.OnPlayerTurn -= HideBenedictionIcon;
                m_Piece.VisualEffect.HideBenediction();
                m_IsBenediction = false;
            }
        }
        /// <summary>
        /// Same pattern as the blessing; the flag guard prevents a double subscription.
        /// </summary>
        private void ShowTrapIcon()
        {
            m_Piece.VisualEffect.ShowTrap();
            TrapDurationCounter = 0;
            if (m_IsTrapped) return;
            m_IsTrapped = true;
            TurnManager.Instance.OnPlayerTurn += HideTrapIcon;
        }
        /// <summary>
        /// Lasts two player turns, or three with the hunter gambit.
        /// </summary>
        private void HideTrapIcon()
        {
            int _OffsetTurn = 0;
            if (GambitManager.Instance.HunterGambit)
                _OffsetTurn = 1;
            TrapDurationCounter++;
            if (TrapDurationCounter >= 2 + _OffsetTurn)
            {
                TrapDurationCounter = 0;
                TurnManager.Instance.OnPlayerTurn -= HideTrapIcon;
                m_Piece.VisualEffect.HideTrap();
                m_IsTrapped = false;
            }
        }
        public void ShowPromotionIcon()
        {
            m_Piece.VisualEffect.ShowPromotion();
            m_IsPromoted = true;
        }

        /// <summary>
        /// Reapplying the shield restarts its countdown without adding a second subscription.
        /// </summary>
        void ShowShieldIcon()
        {
            ProtectionDurationCounter = 0;
            m_Piece.VisualEffect.ShowShield();
            if (m_IsProtected) return;
            m_IsProtected = true;
            TurnManager.Instance.OnPlayerTurn += HideShieldIcon;
        }
        /// <summary>
        /// Lasts one player turn, or two with the force of nature gambit.
        /// </summary>
        void HideShieldIcon()
        {
            int _OffsetTurn = 0;
            if (GambitManager.Instance.ForceOfNatureGambit)
                _OffsetTurn = 1;
            ProtectionDurationCounter++;
            if (ProtectionDurationCounter >= 1 + _OffsetTurn)
            {
                ProtectionDurationCounter = 0;
                TurnManager.Instance.OnPlayerTurn -= HideShieldIcon;
                m_Piece.VisualEffect.HideShield();
                m_IsProtected = false;
            }
        }

        public void Protect()
        {
            ShowShieldIcon();
            PieceManager.Instance.OnProtectPiece?.Invoke(m_Piece);
        }
        /// <summary>
        /// Presets the countdown to duration, so less time remains. With the gambit's threshold of
        /// 2, duration 1 ends the shield on the next turn. Unlike Protect, it raises no
        /// OnProtectPiece event.
        /// </summary>
        public void ProtectInstant(int duration)
        {
            ProtectionDurationCounter = duration;
            m_Piece.VisualEffect.ShowShield();
            if (m_IsProtected) return;
            m_IsProtected = true;
            TurnManager.Instance.OnPlayerTurn += HideShieldIcon;
        }

        /// <summary>
        /// The vote is passed to the chaos visual; the chaos mark lasts until the next player turn.
        /// </summary>
        public void Chaos(int vote)
        {
            ShowChaosIcon(vote);
            PieceManager.Instance.OnChaosPiece?.Invoke(m_Piece);
        }
        /// <summary>
        /// Same result as ShowChaosIcon but with the instant visual and no vote.
        /// </summary>
        public void ChaosInstant()
        {
            this.IsChaos = true;
            m_Piece.VisualEffect.InstantChaosSelected();
            TurnManager.Instance.OnPlayerTurn += RemoveChaosSelected;
        }
        public void ChaosCantMove(int vote)
        {
            ShowChaosIconCantMove(vote);
        }
        void ShowChaosIcon(int vote)
        {
            this.IsChaos = true;
            m_Piece.VisualEffect.ShowChaosSelected(vote);
            TurnManager.Instance.OnPlayerTurn += RemoveChaosSelected;
        }
        /// <summary>
        /// Besides blocking, this listens for attempts to play a blocked piece so
        /// CantPlayChaosEffect can give feedback. RemoveChaosNotSelected detaches both handlers on
        /// the next player turn.
        /// </summary>
        public void ChaosNotSelectedInstant()
        {
            this.IsChaosBlocked = true;
            m_Piece.VisualEffect.InstantChaosNotSelected();
            TurnManager.Instance.OnPlayerTurn += RemoveChaosNotSelected;
            SelectionManager.Instance.OnTryToPlayBlockedPiece += CantPlayChaosEffect;
        }
        void ShowChaosIconCantMove(int vote)
        {
            this.IsChaosBlocked = true;
            m_Piece.VisualEffect.ShowChaosNotSelected(vote);
            TurnManager.Instance.OnPlayerTurn += RemoveChaosNotSelected;
            SelectionManager.Instance.OnTryToPlayBlockedPiece += CantPlayChaosEffect;
        }
        void RemoveChaosSelected()
        {
            m_Piece.VisualEffect.RemoveChaosSelected();
            IsChaos = false;
            TurnManager.Instance.OnPlayerTurn -= RemoveChaosSelected;
        }
        void RemoveChaosNotSelected()
        {
            m_Piece.VisualEffect.RemoveChaosNotSelected();
            IsChaosBlocked = false;
            TurnManager.Instance.OnPlayerTurn -= RemoveChaosNotSelected;
            SelectionManager.Instance.OnTryToPlayBlockedPiece -= CantPlayChaosEffect;
        }
        /// <summary>
        /// The event fires for any blocked piece, so feedback plays only when it names this one.
        /// </summary>
        void CantPlayChaosEffect(BasePieceBehaviour piece)
        {
            if(piece == this.m_Piece)
                m_Piece.VisualEffect.CantPlayFeedback();
        }

        /// <summary>
        /// Setting IsBenediction after ShowBenedictionIcon has no further effect, because the show
        /// method already sets the flag.
        /// </summary>
        public void Benediction()
        {
            ShowBenedictionIcon();
            PieceManager.Instance.OnBlessPiece?.Invoke(m_Piece);
            IsBenediction = true;
        }

        public void BenedictionInstant(int duration)
        {
            BenedictionDurationCounter = duration;
            m_Piece.VisualEffect.ShowBenediction();
            if (m_IsBenediction) return;
            m_IsBenediction = true;
            TurnManager.Instance.OnPlayerTurn += HideBenedictionIcon;
        }
        public void ResetBenediction() => IsBenediction = false;

        /// <summary>
        /// Unlike Protect and Benediction, trapping raises no PieceManager event.
        /// </summary>
        public void Trap()
        {
            ShowTrapIcon();
            IsTrapped = true;
        }
        public void TrapInstant(int duration)
        {
            m_Piece.VisualEffect.ShowTrap();
            TrapDurationCounter = duration;
            if (m_IsTrapped) return;
            m_IsTrapped = true;
            TurnManager.Instance.OnPlayerTurn += HideTrapIcon;
        }
        #endregion

        /// <summary>
        /// ResetModifier clears the blessing, gold and phantom flags first, so gold and phantom
        /// never stay set together on a piece.
        /// </summary>
        public void TurnToGold()
        {
            ResetModifier();
            PieceManager.Instance.OnGoldenizePiece?.Invoke(m_Piece);
            IsGolden = true;
        }
        public void ResetGold()
        {
            IsGolden = false;
        }

        public void TurnToPhantom()
        {
            ResetModifier();
            PieceManager.Instance.OnPhantomizePiece?.Invoke(m_Piece);
            IsPhantom = true;
        }
        public void ResetPhantom()
        {
            IsPhantom = false;
            m_Piece.VisualEffect.RemovePhantom();
        }

        /// <summary>
        /// Only the flags are cleared; icons and any pending turn subscriptions are left as they
        /// are.
        /// </summary>
        void ResetModifier()
        {
            IsBenediction = false;
            IsGolden = false;
            IsPhantom = false;
        }

        #region EQUIPMENT MANAGEMENT
        /// <summary>
        /// Run from the component's context menu in the editor as well as from code.
        /// </summary>
        [ContextMenu("ACTIVATE GLITCH")]
        public void GlitchEffect()
        {
            m_IsGlitching = true;
            m_Piece.VisualEffect.EnableGlitch();
        }

        [ContextMenu("REMOVE GLITCH")]
        public void RemoveGlitchEffect()
        {
            m_IsGlitching = false;
            m_Piece.VisualEffect.DisableGlitch();
        }

        public void RemovePromotion()
        {
            m_IsPromoted = false;
            m_Piece.VisualEffect.HidePromotion();
        }
        #endregion
        /// <summary>
        /// Deferred removal used by ResetStatus so the gold effect can play for the delay before
        /// the visual is removed.
        /// </summary>
        IEnumerator CO_RemoveGold(float delay)
        {
            yield return new WaitForSeconds(delay);
            ResetGold();
            m_Piece.VisualEffect.RemoveGold();
        }
        /// <summary>
        /// Clears only the flag; the icon is hidden by CO_HideBenedictionIcon with the same delay.
        /// </summary>
        IEnumerator CO_RemoveBenediction(float delay)
        {
            yield return new WaitForSeconds(delay);
            ResetBenediction();
        }
    }
}
