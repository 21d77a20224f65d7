/*
 * Shows a row of button glyphs with labels for the current navigation layer, and only while the
 * Gamepad scheme is active. It listens for layer, language and control scheme changes. A
 * non-gamepad scheme hides everything; otherwise the layer's GlyphSelection goes through
 * DisplayGlyphSelection, which applies padding and alignment, fills pooled GlyphDisplayEntry
 * instances and slides the parent into view. Entries are created on demand and reused, never
 * destroyed. Hiding parks the parent one rect height below its rest position. Refresh redraws the
 * last selection so entry conditions are evaluated again.
 */
using Sytavio;
using Sytavio.Core;

using DG.Tweening;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class GlyphDisplay : SingletonMonoBehaviour<GlyphDisplay>
    {
        [SerializeField]
        GlyphDisplayEntry _glyphDisplayPrefab;
        [SerializeField]
        RectTransform _parent;

        /// <summary>
        /// _defaultPadding holds the layout group's padding captured in Awake, used whenever a
        /// selection has no padding override.
        /// </summary>
        HorizontalOrVerticalLayoutGroup _parentLayoutGroup;
        /// <summary>
        /// Pool reused by index: slot i always shows entry i. It grows but never shrinks.
        /// </summary>
        private List<GlyphDisplayEntry> _instances = new List<GlyphDisplayEntry>();
        /// <summary>
        /// When true, selections that ask to animate are shown at rest immediately.
        /// </summary>
        [SerializeField]
        bool _instantShow = false;
        /// <summary>
        /// Last selection passed to DisplayGlyphSelection, possibly null; read by Refresh and
        /// CheckAnimationIn.
        /// </summary>
        GlyphSelection _currentGlyphSelection;

        RectOffset _defaultPadding;

        private void Awake()
        {
            // _parent must carry a horizontal or vertical layout group; its padding is read here
            // before any override replaces it.
            _parentLayoutGroup = _parent.GetComponent<HorizontalOrVerticalLayoutGroup>();
            _defaultPadding = _parentLayoutGroup.padding;
        }
        void OnEnable()
        {
            NavigationLayer.OnCurrentLayerChanged += OnLayerChanged;
            // The language subscription is only made when LocalizationManager exists at enable
            // time.
            if ( LocalizationManager.Instance != null )
            {
                LocalizationManager.Instance.OnChangeLanguage += OnLanguageChanged;
            }
            ControlSchemeManager.OnControlSchemeChanged += OnControlSchemeChanged;
            // After subscribing, the display syncs to the current scheme and layer, since change
            // events fired while disabled were missed.
            if ( ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad )
            {
                HideAllEntries();
                return;
            }
            if(NavigationLayer.CurrentLayer != null )
                DisplayGlyphSelection( NavigationLayer.CurrentLayer.GlyphSelection );
        }

        void OnDisable()
        {
            NavigationLayer.OnCurrentLayerChanged -= OnLayerChanged;
            if ( LocalizationManager.Instance != null )
            {
                LocalizationManager.Instance.OnChangeLanguage -= OnLanguageChanged;
            }
            ControlSchemeManager.OnControlSchemeChanged -= OnControlSchemeChanged;
            // Stops any running slide so no tween moves the parent while disabled.
            _parent.DOKill();
        }
        public void DisplayGlyphSelection( GlyphSelection selection )
        {
            // Outside play mode nothing changes, not even the stored selection.
            if ( !Application.isPlaying )
            {
                return;
            }
            // Stored before the null check, so a null selection also clears what Refresh would
            // redraw.
            _currentGlyphSelection = selection;
            if ( selection == null )
            {
                HideAllEntries();
                return;
            }
            // Without an alignment override the row aligns LowerLeft.
            SetPadding( selection.HasPaddingOverride ? selection.PaddingOverride : _defaultPadding, selection.HasChildAlignmentOverride ? selection.ChildAlignmentOverride : TextAnchor.LowerLeft );
            InitPopup( selection.AvaliableEntries );
            CheckAnimationIn();

        }

        public void Refresh()
        {
            if (_currentGlyphSelection == null)
            {
                return;
            }
            DisplayGlyphSelection(_currentGlyphSelection);
        }

        private void SetPadding( RectOffset padding, TextAnchor childAlignment )
        {
            // A new RectOffset is built so the layout group never shares the selection's or the
            // default's object.
            _parentLayoutGroup.padding = new RectOffset( padding.left, padding.right, padding.top, padding.bottom );
            _parentLayoutGroup.childAlignment = childAlignment;
        }

        /// <summary>
        /// Entry i fills pool slot i. Sprites come from GlyphManager per action id, skipping ids
        /// with no glyph; with no GlyphManager the entry shows text only. An entry whose conditions
        /// fail is hidden but keeps its slot. For example, with 5 pooled instances and 3 entries,
        /// slots 3 and 4 are deactivated.
        /// </summary>
        public void InitPopup( GlyphSelection.GlyphEntry[] entries )
        {
            if ( entries == null )
            {
                HideAllEntries();
                return;
            }
            GlyphManager glyphManager = GlyphManager.Instance;
            for ( int i = 0; i < entries.Length; i++ )
            {
                GlyphSelection.GlyphEntry entry = entries[ i ];
                GlyphDisplayEntry glyphDisplay = GetOrCreateInstance( i );
                List<Sprite> glyphImages = new List<Sprite>();
                if ( glyphManager != null )
                {
                    foreach ( var id in entry.ActionIds )
                    {
                        var img = glyphManager.GetButtonGlyph( id );
                        if ( img != null )
                        {
                            glyphImages.Add( img );
                        }
                    }
                }
                glyphDisplay.Init( entry.LocalisationTable, entry.LocalisationKey, glyphImages );
                glyphDisplay.gameObject.SetActive( entry.MeetsConditions() );

            }
            if ( _instances.Count > entries.Length )
            {
                for ( int i = entries.Length; i < _instances.Count; i++ )
                {
                    _instances[ i ].gameObject.SetActive( false );
                }
            }
        }
        /// <summary>
        /// Snaps the parent one rect height below rest, then after startDelay (2 s by default)
        /// slides it to zero over duration.
        /// </summary>
        void AnimateIn( float startDelay = 2f, float duration = 0.5f )
        {
            _parent.DOKill();
            _parent.anchoredPosition = new Vector3( 0f, -_parent.rect.height, 0f );
            _parent.DOAnchorPos( Vector2.zero, duration ).SetDelay( startDelay );
        }

        /// <summary>
        /// Reverse of AnimateIn: from rest down by one rect height, with no delay.
        /// </summary>
        void AnimateOut( float duration = 0.5f )
        {
            _parent.DOKill();
            _parent.anchoredPosition = Vector3.zero;
            _parent.DOAnchorPos( new Vector2( 0f, -_parent.rect.height ), duration );
        }

        /// <summary>
        /// Deactivates the entries and parks the parent below view without animation; the stored
        /// selection is left as it is.
        /// </summary>
        private void HideAllEntries()
        {
            foreach ( var item in _instances )
            {
                item.gameObject.SetActive( false );
            }
            _parent.DOKill();
            _parent.anchoredPosition = new Vector3( 0f, -_parent.rect.height, 0f );
        }

        /// <summary>
        /// Callers pass consecutive indices from 0, so appending keeps slot i at list index i.
        /// </summary>
        private GlyphDisplayEntry GetOrCreateInstance( int index )
        {
            if ( _instances.Count > index )
            {
                return _instances[ index ];
            }
            else
            {
                var inst = Instantiate( _glyphDisplayPrefab, _parent );
                _instances.Add( inst );
                return inst;
            }
        }

        private void CheckAnimationIn()
        {
            if ( _currentGlyphSelection == null )
            {
                return;
            }
            // Refresh also ends here, so re-checking conditions restarts the slide-in from below
            // when animation is on.
            if ( _currentGlyphSelection.AnimateIn && !_instantShow )
            {
                AnimateIn();
            }
            else
            {
                _parent.anchoredPosition = Vector2.zero;
            }
        }
        private void OnLanguageChanged()
        {
            foreach ( GlyphDisplayEntry item in _instances )
            {
                // Inactive entries are skipped; their Init compares the cached language on the
                // next redraw and updates the text then.
                if ( item.gameObject.activeSelf )
                {
                    item.UpdateText();
                }

            }
        }

        private void OnLayerChanged()
        {
            // Same gating as OnEnable. With no current layer the selection is cleared rather than
            // left as it was.
            if ( ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad )
            {
                HideAllEntries();
                return;
            }
            if(NavigationLayer.CurrentLayer == null )
            {
                DisplayGlyphSelection( null );
                return;
            }
            GlyphSelection currentLayerGlyphSelection = NavigationLayer.CurrentLayer.GlyphSelection;
            DisplayGlyphSelection( currentLayerGlyphSelection );
        }

        private void OnControlSchemeChanged( EControlScheme obj )
        {
            // Uses the scheme passed by the event; with no current layer, whatever is shown stays
            // unchanged.
            if ( obj != EControlScheme.Gamepad )
            {
                HideAllEntries();
                return;
            }
            if ( NavigationLayer.CurrentLayer != null )
                DisplayGlyphSelection( NavigationLayer.CurrentLayer.GlyphSelection );
        }


    }
}
