/*
 * Shows and hides hover info panels for pieces and gambits under the pointer, and handles selling
 * them with a secondary button. Each frame, Update raycasts from the pointer position and picks
 * the BaseInfos found under the hit object. It swaps that panel into m_CurrentInfos, hiding the
 * old one and showing the new one. It also reads a sell button that either sells at once or fills
 * a progress bar while held. The panel is hidden whenever SelectionManager raises OnSelect, and
 * when the game enters INGAME from any state other than PAUSE or RUN_INFO. m_CurrentInfos holds
 * the single shown panel, so every path that hides it also clears it.
 */
using Sytavio.Core;
using DG.Tweening;
using Rewired;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class InfoDisplayerManager : SingletonMonoBehaviour<InfoDisplayerManager>
    {
        /// <summary>
        /// The one panel currently shown, or null when none is; HideUI and Update are the only
        /// places that change it.
        /// </summary>
        [SerializeField] private BaseInfos m_CurrentInfos;
        /// <summary>
        /// Hover handling pauses for m_Delay seconds after a selection ends. The counter is reset
        /// to m_Delay on every frame while something is selected and counts down only afterwards,
        /// so with 0.2 hovering resumes 0.2 s after deselection.
        /// </summary>
        private float m_Delay = 0.2f;
        private float m_DelayCounter = 0.2f;

        private void Start()
        {
            // Any selection hides the panel.
            SelectionManager.Instance.OnSelect += HideUI;

            GameManager.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            // The Unity null check skips unsubscribing when the manager object has already been
            // destroyed.
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnSelect -= HideUI;
            }

            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        /// <summary>
        /// Entering INGAME hides the panel, except when coming back from PAUSE or RUN_INFO, so a
        /// panel that was open before pausing is still shown afterwards.
        /// </summary>
        private void Behave(State state)
        {
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }

            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }

            if (state == State.INGAME)
            {
                HideUI(null);
            }
        }

        /// <summary>
        /// Behave calls this with null; the argument plays no part in the result.
        /// </summary>
        private void HideUI(BasePieceBehaviour a)
        {
            if (m_CurrentInfos != null)
            {
                m_CurrentInfos.Hide();
            }
            m_CurrentInfos = null;
        }

        /// <summary>
        /// Cleared after a hold-to-sell gambit sale and set again by CO_CanSell after
        /// m_SellDelaySecurity seconds (0.7 by default). This way a button that is still held does
        /// not at once start filling the next gambit's bar.
        /// </summary>
        private bool m_CanSell = true;
        [SerializeField] private float m_SellDelaySecurity = .7f;

        private void Update()
        {
            // While paused or in RUN_INFO there is no hover or sell handling, and the shown panel
            // is left as it is.
            if (GameManager.Instance.CurrentState == State.PAUSE || GameManager.Instance.CurrentState == State.RUN_INFO)
            {
                return;
            }

            if (SelectionManager.Instance.CurrentGambit || SelectionManager.Instance.CurrentPiece)
            {
                m_DelayCounter = m_Delay;

                // A selected gambit drops the panel, while a selected piece keeps whatever is
                // shown.
                if (SelectionManager.Instance.CurrentGambit && m_CurrentInfos != null)
                {
                    m_CurrentInfos.Hide();
                    m_CurrentInfos = null;
                }

                return;
            }

            if (m_DelayCounter > 0f)
            {
                m_DelayCounter -= Time.deltaTime;
                return;
            }

            Vector3 lPos = SelectionManager.Instance.PointerPosition;
            lPos.z = -2f;

            // Hits on layer 8 are handled as pieces and hits on layer 11 as gambits; if both hit,
            // the piece branch wins below.
            RaycastHit2D lHitPiece = Physics2D.Raycast(lPos, Vector3.forward, 20f, 1 << 8);
            RaycastHit2D lHitGambit = Physics2D.Raycast(lPos, Vector3.forward, 20f, 1 << 11);

            // When the pointer is over an object that is neither the shown panel's own transform
            // nor a parent of it, the panel is hidden and the frame ends. On the next frame
            // m_CurrentInfos is null, so this check passes and the new panel is shown, which makes
            // a switch take two frames.
            if (lHitPiece.transform && m_CurrentInfos && m_CurrentInfos.transform != lHitPiece.transform && !m_CurrentInfos.transform.IsChildOf(lHitPiece.transform))
            {
                if (m_CurrentInfos != null)
                {
                    m_CurrentInfos.Hide();
                }
                m_CurrentInfos = null;
                return;
            }

            if (lHitGambit.transform && m_CurrentInfos && m_CurrentInfos.transform != lHitGambit.transform && !m_CurrentInfos.transform.IsChildOf(lHitGambit.transform))
            {
                if (m_CurrentInfos != null)
                {
                    m_CurrentInfos.Hide();
                }
                m_CurrentInfos = null;
                return;
            }

            BaseInfos lNewInfos = null;

            if (lHitPiece.transform)
            {
                BasePieceBehaviour lPiece = lHitPiece.transform.GetComponent<BasePieceBehaviour>();
                // Pieces that are not in stock only get a panel during BOARD_PLACEMENT or SHOP.
                // Otherwise the frame ends early, skipping sell input and leaving the shown panel
                // unchanged.
                if (!lPiece.InStock && GameManager.Instance.CurrentState != State.BOARD_PLACEMENT && GameManager.Instance.CurrentState != State.SHOP)
                {
                    return;
                }

                lNewInfos = lHitPiece.transform.GetComponentInChildren<BaseInfos>();

                // Non-white pieces never get a panel or sell handling, because this return also
                // skips the swap at the end of Update.
                if (lPiece.PieceColor != PieceColor.WHITE)
                {
                    return;
                }
            }
            else if (lHitGambit.transform)
            {
                lNewInfos = lHitGambit.transform.GetComponentInChildren<BaseInfos>();
            }

            bool lSellButton;
            if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
            {
                if (DataManager.Instance.SettingData.HoldToSell)
                {
                    // Rewired action 13 on player 0. In hold mode GetButton is true on every held
                    // frame; otherwise GetButtonDown is true only on the first one.
                    lSellButton = ReInput.players.GetPlayer(0).GetButton(13);
                }
                else
                {
                    lSellButton = ReInput.players.GetPlayer(0).GetButtonDown(13);
                }
            }
            else
            {
                if (DataManager.Instance.SettingData.HoldToSell)
                {
                    // Mouse schemes make the same hold-or-tap choice using the right mouse button.
                    lSellButton = Input.GetMouseButton(1);
                }
                else
                {
                    lSellButton = Input.GetMouseButtonDown(1);
                }
            }
            if (lSellButton)
            {
                // Until TutorialDonePlaytest is set, selling is disabled, and while the button is
                // down the panel swap below is also skipped for that frame.
                if (!ChessDataManager.Instance.TutorialDonePlaytest)
                {
                    return;
                }

                if (lHitPiece.transform != null)
                {
                    BasePieceBehaviour lBehaviour = lHitPiece.transform.GetComponent<BasePieceBehaviour>();
                    if (DataManager.Instance.SettingData.HoldToSell)
                    {
                        // Each held frame adds deltaTime / HoldToSellDay, so the bar reaches 1
                        // after HoldToSellDay seconds. For example, a value of 0.5 sells the piece
                        // after half a second of holding, and the bar is then reset.
                        lBehaviour.SellFillController.Value += Time.deltaTime / Library.Instance.HoldToSellDay;
                        if (lBehaviour.SellFillController.Value >= 1f)
                        {
                            lBehaviour.Sell();
                            lBehaviour.SellFillController.Value = 0f;
                        }
                    }
                    else
                    {
                        lBehaviour.Sell();
                    }
                }
                else if (lHitGambit.transform != null)
                {
                    GambitBehaviour lBehaviour = lHitGambit.transform.GetComponentInChildren<GambitBehaviour>();

                    if (lBehaviour != null)
                    {
                        if (DataManager.Instance.SettingData.HoldToSell)
                        {
                            if (!m_CanSell)
                            {
                                return;
                            }

                            lBehaviour.SellFillController.Value += Time.deltaTime / Library.Instance.HoldToSellDay;
                            if (lBehaviour.SellFillController.Value >= 1f)
                            {
                                lBehaviour.Sell();
                                lBehaviour.SellFillController.Value = 0f;

                                // In chaos mode the sale still happens, but it adds no
                                // GAMBIT_SELLER influence and sets no cooldown, because this
                                // return comes before m_CanSell is cleared.
                                if (ChaosModeManager.Instance.ChaosModeActive)
                                {
                                    return;
                                }
                                BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.GAMBIT_SELLER, 0.05f);
                                m_CanSell = false;
                                StartCoroutine(CO_CanSell(m_SellDelaySecurity));
                            }
                        }
                        else
                        {
                            // Tap sales have no cooldown, since GetButtonDown already limits them
                            // to one per press.
                            lBehaviour.Sell();
                            if (ChaosModeManager.Instance.ChaosModeActive)
                            {
                                return;
                            }
                            BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.GAMBIT_SELLER, 0.05f);
                        }
                    }
                }
            }
            else
            {
                // With the button released, the hovered object's bar drains at 4 per second in
                // hold mode, so a full bar empties in a quarter second; bars of objects no longer
                // hovered are not touched.
                if (lHitPiece.transform != null)
                {
                    if (DataManager.Instance.SettingData.HoldToSell)
                    {
                        BasePieceBehaviour lBehaviour = lHitPiece.transform.GetComponent<BasePieceBehaviour>();
                        if (lBehaviour != null)
                        {
                            if (lBehaviour.SellFillController.Value > 0f)
                            {
                                lBehaviour.SellFillController.Value -= Time.deltaTime * 4f;
                                if (lBehaviour.SellFillController.Value < 0f)
                                {
                                    lBehaviour.SellFillController.Value = 0f;
                                }
                            }
                        }
                    }
                }
                else if (lHitGambit.transform != null)
                {
                    if (DataManager.Instance.SettingData.HoldToSell)
                    {
                        GambitBehaviour lBehaviour = lHitGambit.transform.GetComponentInChildren<GambitBehaviour>();

                        if(lBehaviour != null)
                        {
                            if(lBehaviour.SellFillController.Value > 0f)
                            {
                                lBehaviour.SellFillController.Value -= Time.deltaTime * 4f;
                                if (lBehaviour.SellFillController.Value < 0f)
                                {
                                    lBehaviour.SellFillController.Value = 0f;
                                }
                            }
                        }
                    }
                }
            }

            // IF THE NEW ONE IS SAME AS THE CURRENT ONE BYE!
            if (lNewInfos == m_CurrentInfos)
            {
                return;
            }

            // HIDE THE CURRENT ONE IF IT'S NEW
            if (m_CurrentInfos != null)
            {
                m_CurrentInfos.Hide();
            }

            // CHANGE FOR THE NEW ONE
            m_CurrentInfos = null;
            m_CurrentInfos = lNewInfos;

            // SHOW IT
            if (m_CurrentInfos != null)
            {
                m_CurrentInfos.Show();
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so a lowered Time.timeScale makes the cooldown last
        /// longer in real time.
        /// </summary>
        private IEnumerator CO_CanSell(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_CanSell = true;
        }
    }
}
