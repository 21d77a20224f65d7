/*
 * Represents one slot in the gambits area that can hold a GambitBehaviour. The slot is listed in
 * GameplayObjectsCache while enabled and counts as occupied whenever CurrentGambit is set. It
 * shows a pulsing cursor after EnableCursor, enlarged for gamepad, and tints its point marker
 * between the default and selected colours on Select and Release.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitPlaceBehaviour : MonoBehaviour, IGameplayTile
    {

        #region UNITY COMPONENTS
        [SerializeField] private SpriteRenderer m_Cursor;
        [SerializeField] private SpriteRenderer m_Point;
        [SerializeField] private GambitBehaviour m_CurrentGambit;
        [SerializeField] private Transform m_GambitParent;
        #endregion
        #region VARIABLES
        [SerializeField] private Color m_DefaultColor = Color.black;
        [SerializeField] private Color m_SelectedColor = Color.green;
        private bool m_CursorEnabled;
        /// <summary>
        /// Multiplier set from the control scheme: 1.5 for gamepad and 1 for anything else.
        /// </summary>
        private float m_CursorSize = 1f;
        #endregion
        #region ACCESSORS
        public GameplayArea Area => GameplayArea.Gambits;
        public Vector3 Position => transform.position;
        public bool IsOccupied => CurrentGambit != null;
        public Transform GambitParent { get => m_GambitParent; set => m_GambitParent = value; }
        public GambitBehaviour CurrentGambit { get => m_CurrentGambit; set => m_CurrentGambit = value; }
        public SpriteRenderer Point { get => m_Point; set => m_Point = value; }
        public SpriteRenderer Cursor { get => m_Cursor; set => m_Cursor = value; }
        #endregion

        #region UNITY  METHODS
        private void OnEnable()
        {
            GameplayObjectsCache.Publish(this);
            ControlSchemeManager.OnControlSchemeChanged += HandleControlSchemeChanged;
            // Applies the current scheme at once, so the size is right before any change event
            // fires.
            HandleControlSchemeChanged(ControlSchemeManager.CurrentControlScheme);
        }

        private void OnDisable()
        {
            GameplayObjectsCache.Unpublish(this);
            ControlSchemeManager.OnControlSchemeChanged -= HandleControlSchemeChanged;
        }
        private void Update()
        {
            if (!m_CursorEnabled)
                return;

            // PingPong of Time.time/20 with length 0.05 gives a base scale between 0.35 and 0.40,
            // and one full cycle takes 2 seconds. With a gamepad the 1.5 factor makes the range
            // 0.525 to 0.60.
            Cursor.transform.localScale = Vector3.one * (Mathf.PingPong(Time.time / 20, 0.05f) + 0.35f) * m_CursorSize;
        }
        #endregion
        #region METHODS
        public void EnableCursor()
        {
            m_CursorEnabled = true;
            m_Cursor.DOKill();
            m_Cursor.DOFade(1, 0.2f);
        }
        public void DisableCursor()
        {
            m_CursorEnabled = false;
            m_Cursor.DOKill();
            // A zero-duration fade hides the cursor immediately, after stopping any fade-in still
            // running.
            m_Cursor.DOFade(0, 0);
        }

        private void HandleControlSchemeChanged(EControlScheme controlScheme)
        {
            m_CursorSize = controlScheme == EControlScheme.Gamepad ? 1.5f : 1f;
        }

        public void Select()
        {
            m_Point.color = m_SelectedColor;
        }

        public void Release()
        {
            m_Point.color = m_DefaultColor;
        }
        #endregion
    }
}
