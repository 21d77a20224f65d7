/*
 * Shows whose turn it is by recoloring a container, its outline and its label, and by punching the
 * container's rotation. It reacts to TurnManager player-turn events, EnemyManager skip and play
 * events, and GameManager state changes. Handlers subscribed in Start are removed in OnDestroy,
 * and each removal first checks that its singleton still exists. m_PlayerTurn records which label
 * is showing, so that a language change can fetch the matching localized string.
 */
using Sytavio.Core;
using DG.Tweening;
using Sytavio.Module.Audio;
using Sytavio.Widgets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class TurnIndicator : MonoBehaviour
    {
        [SerializeField] private Image m_Container;
        [SerializeField] private Outline m_Outline;
        [SerializeField] private TMP_Text m_TextIndicator;

        [SerializeField] private Color m_PlayerPlainColor = Color.black;
        [SerializeField] private Color m_PlayerOutlinePlainColor = Color.black;
        [SerializeField] private Color m_EnemyPlainColor = Color.black;
        [SerializeField] private Color m_EnemyOutlinePlainColor = Color.black;

        [SerializeField] private FloatingTextSpawner m_FloatingTextSpawner;

        /// <summary>
        /// ShowPlayerTurn sets this to true and ShowEnemyTurn sets it to false;
        /// ShowEnemyTurnSkipped leaves it as it is, even though it shows the player label.
        /// </summary>
        private bool m_PlayerTurn;

        void Start()
        {
            SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn += ShowPlayerTurn;

            SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip += ShowEnemyTurnSkipped;
            SingletonMonoBehaviour<EnemyManager>.Instance.OnPlay += ShowEnemyTurn;

            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;

            // Sets the player-turn look at start-up without waiting for the first event.
            ShowPlayerTurn();

            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Traduction;
        }
        private void OnEnable()
        {
            // Floating texts are cleared every time the object is enabled, not only on its first
            // enable.
            m_FloatingTextSpawner.Clear();
        }
        private void Traduction()
        {
            var traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            if (m_PlayerTurn) m_TextIndicator.text = traduction["turn"]["player-turn"];
            else m_TextIndicator.text = traduction["turn"]["enemy-turn"];
        }
        private void Behave(State state)
        {
            // Leaving PAUSE or RUN_INFO never replays the animation, whatever the new state is.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                // The call goes through Invoke by method name after 0.1 s, so renaming
                // ShowPlayerTurn would quietly stop this call from working.
                Invoke("ShowPlayerTurn", 0.1f);
            }
        }
        private void OnDestroy()
        {
            // Each manager may already be destroyed when this object is torn down, so its Unity
            // null check comes before the unsubscribe.
            if (SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn -= ShowPlayerTurn;
            }
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip -= ShowEnemyTurnSkipped;
                SingletonMonoBehaviour<EnemyManager>.Instance.OnPlay -= ShowEnemyTurn;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            if(SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Traduction;
            }
        }

        [ContextMenu("PLAYER TURN")]
        private void ShowPlayerTurn()
        {
            // Killing the running tweens first stops an earlier punch or fade from fighting the
            // new one. Resetting the tilt to a fixed 1 degree makes each punch start from the same
            // angle.
            m_Container.transform.DOKill();
            m_Container.transform.localRotation = Quaternion.Euler(0f, 0f, 1f);
            m_Container.transform.DOPunchRotation(Vector3.forward * 10f, 0.65f);

            m_Container.DOKill();
            m_Outline.DOKill();
            m_TextIndicator.DOKill();

            m_Container.DOColor(m_PlayerPlainColor, 0.25f);
            m_Outline.DOColor(m_PlayerOutlinePlainColor, 0.25f);
            // The label takes the outline color, not the plain color.
            m_TextIndicator.DOColor(m_PlayerOutlinePlainColor, 0.25f);

            m_TextIndicator.text = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["turn"]["player-turn"];

            m_PlayerTurn = true;
        }
        [ContextMenu("ENEMY TURN")]
        private void ShowEnemyTurn()
        {
            m_Container.transform.DOKill();
            m_Container.transform.localRotation = Quaternion.Euler(0f, 0f, 1f);

            m_Container.DOKill();
            // The earlier DOKill on m_Container targets the Image, not its transform, so it does
            // not cancel this punch.
            m_Container.transform.DOPunchRotation(Vector3.forward * 10f, 0.65f);
            m_Outline.DOKill();
            m_TextIndicator.DOKill();

            m_Container.DOColor(m_EnemyPlainColor, 0.25f);
            m_Outline.DOColor(m_EnemyOutlinePlainColor, 0.25f);
            m_TextIndicator.DOColor(m_EnemyOutlinePlainColor, 0.25f);

            m_TextIndicator.text = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["turn"]["enemy-turn"];

            m_PlayerTurn = false;
        }

        [ContextMenu("TURN SKIP")]
        private void ShowEnemyTurnSkipped()
        {
            // A skipped enemy turn spawns a floating message and restores the player colors and
            // label, but leaves m_PlayerTurn unchanged. A language change right after this can
            // therefore switch the label to the enemy text if m_PlayerTurn was false.
            m_FloatingTextSpawner.Spawn(SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);

            m_Container.transform.DOKill();
            m_Container.transform.localRotation = Quaternion.Euler(0f, 0f, 1f);

            m_Container.DOKill();
            m_Outline.DOKill();
            m_TextIndicator.DOKill();

            m_Container.DOColor(m_PlayerPlainColor, 0.25f);
            m_Outline.DOColor(m_PlayerOutlinePlainColor, 0.25f);
            m_TextIndicator.DOColor(m_PlayerOutlinePlainColor, 0.25f);

            m_Container.transform.DOPunchRotation(Vector3.forward * 10f, 0.65f);

            m_TextIndicator.text = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["turn"]["player-turn"];
        }
    }
}
