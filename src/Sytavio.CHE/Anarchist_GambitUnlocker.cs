/*
 * Unlocks a gambit when a game is won while at least five white kings are not flagged InStock. The
 * count is rebuilt from PieceManager on each WIN state change, so nothing carries over between
 * games.
 */
using System.Collections.Generic;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Anarchist_GambitUnlocker : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += AnarchistUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= AnarchistUnlock;
            }
        }

        private void AnarchistUnlock(State state)
        {
            // Stays 0 for every state other than WIN, so those changes never reach the unlock.
            int progress = 0;
            if (state == State.WIN)
            {
                List<BasePieceBehaviour> whitePieces = SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces();
                foreach (BasePieceBehaviour t in whitePieces)
                {
                    if (t.GetPieceType() == PieceType.KING && !t.InStock)
                    {
                        progress++;
                    }
                }
            }

            // For example, winning with five white kings out of stock and a sixth in stock gives
            // progress 5, which unlocks.
            if (progress >= 5)
            {
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
                return;
            }
        }
    }
}
