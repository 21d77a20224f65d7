using System;
using Sytavio.CHE;
using UnityEngine;

namespace Sytavio.Core
{
    /// <summary>
    /// Shows the canvas of the current game state and hides the others.
    /// </summary>
    public class InterfaceManager : SingletonMonoBehaviour<InterfaceManager>
    {
        #region SerializeFields

        [Header("CANVASES")]
        [SerializeField] private GameObject m_CNV_Menu;
        [SerializeField] private GameObject m_CNV_StartRun;
        [SerializeField] private GameObject m_CNV_Settings;
        [SerializeField] private SettingsCanvas m_SettingCanvas;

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

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            Behave(GameManager.Instance.CurrentState);
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            m_CNV_Menu.SetActive(state == State.MENU);
            m_CNV_StartRun.SetActive(state == State.START_RUN);
            m_CNV_Settings.SetActive(state == State.SETTINGS);
        }

        #endregion
    }
}
