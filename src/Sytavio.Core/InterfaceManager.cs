/*
 * Keeps the visible UI in step with the game state. Start subscribes Behave to the game manager's
 * state changes and runs it once for the current state. Each run turns on only the canvas mapped
 * to that state and turns every other mapped canvas off. The overlays (retry, call to action,
 * gambit unlock, tile confirmation) are not in that map, so state changes never touch them, and
 * they are opened through their own methods or events. The Initialize methods pass setup values
 * straight to the matching canvas component. The buttons hidden on a loss shrink to zero and are
 * only put back when the state becomes INGAME.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sytavio.CHE;
using UnityEngine;

namespace Sytavio.Core
{
    /// <summary>
    /// Shows the canvas of the current game state and hides the others, and prepares the canvases before they open.
    /// </summary>
    public class InterfaceManager : SingletonMonoBehaviour<InterfaceManager>
    {
        #region SerializeFields

        /// <summary>
        /// Each state maps to one canvas. When a state with no entry becomes current, every mapped
        /// canvas is switched off.
        /// </summary>
        [Header("CANVASES")]
        [SerializeField] private SerializableDictionary<State, GameObject> m_CanvasPerState = new SerializableDictionary<State, GameObject>();
        [SerializeField] private SettingsCanvas m_SettingCanvas;
        [SerializeField] private CanvasDifficulty m_CanvasDifficulty;
        [SerializeField] private CanvasStrainModifier m_CanvasStrainModifier;
        [SerializeField] private CanvasGachapon m_CanvasGachapon;
        [SerializeField] private CanvasChessPieceWheel m_CanvasChessPieceWheel;
        [SerializeField] private CanvasPachinko m_CanvasPachinko;

        [Header("OVERLAYS")]
        [SerializeField] private GameObject m_CanvasRetry;
        [SerializeField] private GameObject m_CanvasCallToAction;
        [SerializeField] private GameObject m_CanvasUnlockGambit;
        [SerializeField] private CanvasTileConfirmation m_CanvasTileConfirmation;
        /// <summary>
        /// HideButtonsOnLose scales these to zero, and Behave scales them back to one only on
        /// INGAME, so in any other state they keep whatever scale they had.
        /// </summary>
        [SerializeField] private Transform[] m_ButtonsHiddenOnLose;

        #endregion

        #region Events

        public Action OnQuickRestart;
        public Action OnGachaponAnimationEnd;
        public Action<Rarity> OnShowGambit;
        public Action OnHideGambit;
        public Action OnCheckSettingsBorderEffect;
        public Action OnGetMoneyButtonClicked;

        #endregion

        public SettingsCanvas SettingCanvas => m_SettingCanvas;

        #region Behaviour

        /// <summary>
        /// Calling Behave directly applies the state that is already current when the subscription
        /// is made, without waiting for the next change event.
        /// </summary>
        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            // The tile confirmation canvas opens straight from the selection manager's event, not
            // through a state change.
            SelectionManager.Instance.OnAskForConfirmation += m_CanvasTileConfirmation.Open;
            Behave(GameManager.Instance.CurrentState);
        }

        private void OnDestroy()
        {
            // During teardown a manager may already be gone. Unity's bool check on a destroyed
            // object is false, so unsubscribing is skipped then.
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (SelectionManager.Instance)
            {
                // A new delegate built from the same method group on the same instance compares
                // equal to the one added in Start, so this removes that one.
                SelectionManager.Instance.OnAskForConfirmation -= m_CanvasTileConfirmation.Open;
            }
        }

        /// <summary>
        /// Compares every map key with state, e.g. for INGAME only the INGAME entry ends up active,
        /// whatever was active before.
        /// </summary>
        private void Behave(State state)
        {
            foreach (KeyValuePair<State, GameObject> canvas in m_CanvasPerState)
            {
                canvas.Value.SetActive(canvas.Key == state);
            }

            // Entering INGAME undoes HideButtonsOnLose. DOKill first stops a shrink that is still
            // running, so it cannot finish after the reset and leave a button at zero scale.
            if (state == State.INGAME)
            {
                foreach (Transform button in m_ButtonsHiddenOnLose)
                {
                    button.DOKill();
                    button.localScale = Vector3.one;
                }
            }
        }

        #endregion

        #region Canvases

        /// <summary>
        /// This and the following Initialize methods only forward their arguments to the serialized
        /// canvas components and keep no copy. Called without arguments, these two send false and
        /// 0.
        /// </summary>
        public void InitializeDifficultySeed(bool initialize = false, uint seed = 0)
        {
            m_CanvasDifficulty.Initialize(initialize, seed);
        }

        public void InitializeStrainSeed(bool initialize = false, uint seed = 0)
        {
            m_CanvasStrainModifier.Initialize(initialize, seed);
        }

        public void InitializeGachapon()
        {
            m_CanvasGachapon.Initialize();
        }

        public void InitializeWheel(int wheelAvailable)
        {
            m_CanvasChessPieceWheel.Initialize(wheelAvailable);
        }

        public void InitializePachinko(int tilesAvailable)
        {
            m_CanvasPachinko.Initialize(tilesAvailable);
        }

        /// <summary>
        /// Calls the TileManager method that matches tileType. A TileType with no case here falls
        /// through the switch and calls nothing.
        /// </summary>
        public void InitializeTilePlacement(TileType tileType)
        {
            switch (tileType)
            {
                case TileType.GOLD:
                    TileManager.Instance.TileIsGold();
                    break;
                case TileType.BENEDICTION:
                    TileManager.Instance.TileIsBenediction();
                    break;
                case TileType.SHIELD:
                    TileManager.Instance.TileIsShield();
                    break;
                case TileType.HUNTER:
                    TileManager.Instance.TileIsHunter();
                    break;
                case TileType.PHANTOM:
                    TileManager.Instance.TileIsPhantom();
                    break;
            }
        }

        /// <summary>
        /// Opens the gambit unlock overlay only when the saved data lists at least one entry in
        /// CurrentGambitUnlocked. Nothing here closes it again.
        /// </summary>
        public void CheckIfShouldShowGambitUnlock()
        {
            if (DataManager.Instance.Data.CurrentGambitUnlocked.Count > 0)
            {
                m_CanvasUnlockGambit.SetActive(true);
            }
        }

        public void OpenCallToAction()
        {
            m_CanvasCallToAction.SetActive(true);
        }

        public void EnableQuickRestart()
        {
            m_CanvasRetry.SetActive(true);
        }

        public void DisableQuickRestart()
        {
            m_CanvasRetry.SetActive(false);
        }

        /// <summary>
        /// Running tweens are killed first so an earlier tween cannot fight the 0.2 s shrink. The
        /// buttons stay active, only at zero scale.
        /// </summary>
        public void HideButtonsOnLose()
        {
            foreach (Transform button in m_ButtonsHiddenOnLose)
            {
                button.DOKill();
                button.DOScale(Vector3.zero, 0.2f);
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so a paused Time.timeScale delays the hide. The
        /// coroutine runs on this object, so deactivating or destroying it first cancels the hide.
        /// </summary>
        public void DisableCanvasTutorial(float delay)
        {
            StartCoroutine(CO_DisableCanvasTutorial(delay));
        }

        private IEnumerator CO_DisableCanvasTutorial(float delay)
        {
            yield return new WaitForSeconds(delay);
            TutorialManager.Instance.CanvasTutorial.SetActive(false);
        }

        #endregion
    }
}
