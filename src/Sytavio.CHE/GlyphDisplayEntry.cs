/*
 * One item in the glyph row: pooled images plus an optional localized label. Init with a table and
 * key shows text, and skips all work when the table, key and current language match the last call.
 * The sprite-only overloads hide the text. Images are created on demand under _imageParent and
 * reused by index.
 */
using System.Collections.Generic;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class GlyphDisplayEntry : MonoBehaviour
    {
        [SerializeField]
        Image _glyphImagePrefab;
        [SerializeField]
        Transform _imageParent;
        [SerializeField]
        TMP_Text _text;

        private string _cachedTable;
        private string _cachedKey;
        bool _hasText = false;
        List<Image> _additionalImages = new List<Image>();
        /// <summary>
        /// Starts as NONE, so the first text Init does not take the early return on language.
        /// </summary>
        Sytavio.SaveSystem.Language _cachedLanguage = Sytavio.SaveSystem.Language.NONE;

        public void Init( string table, string key, List<Sprite> glyphs )
        {
            // A match returns before ManageAdditionalGlyphs, so images are updated only when the
            // table, key or language differ.
            if(string.Equals(table, _cachedTable) && string.Equals(key, _cachedKey) && Sytavio.Core.DataManager.Instance.SettingData.CurrentLanguage == _cachedLanguage)
            {
                return;
            }
            _hasText = true;
            _cachedTable = table;
            _cachedKey = key;
            _cachedLanguage = Sytavio.Core.DataManager.Instance.SettingData.CurrentLanguage;
            ManageAdditionalGlyphs( glyphs );
            UpdateText();
        }

        public void Init( Sprite glyph )
        {
            var list = new List<Sprite>();
            list.Add( glyph );
            Init( list );
        }
        /// <summary>
        /// Turns the text off; the cached table, key and language are left as they were.
        /// </summary>
        public void Init( List<Sprite> glyphs )
        {
            _hasText = false;
            ManageAdditionalGlyphs( glyphs );
            UpdateText();
        }

        public void UpdateText()
        {
            _text.gameObject.SetActive( _hasText );
            if ( !_hasText )
            {
                return;
            }
            // Looks up the table and then the key in the localization data. A null or empty string
            // falls back to showing the key itself, so a key "Confirm" with empty text displays
            // "Confirm".
            string newText = (string)LocalizationManager.Instance.GetTraduction()[ _cachedTable ][ _cachedKey ];
            if ( string.IsNullOrEmpty( newText ) )
            {
                newText = _cachedKey;
            }
            _text.text = newText;

        }

        private void ManageAdditionalGlyphs( List<Sprite> glyphs )
        {
            // An empty list hides every image. Otherwise image i shows glyph i and any extra
            // pooled images are hidden, so 2 glyphs over 4 pooled images leaves images 2 and 3
            // off.
            if ( glyphs.Count <= 0 )
            {
                HideAllAdditionalImages();
                return;
            }
            for ( int i = 0; i < glyphs.Count; i++ )
            {
                Sprite glyph = glyphs[ i ];
                Image additionalImage = GetOrCreateInstance( i );
                additionalImage.sprite = glyph;
                additionalImage.gameObject.SetActive( true );
            }
            if ( _additionalImages.Count > glyphs.Count )
            {
                for ( int i = glyphs.Count; i < _additionalImages.Count; i++ )
                {
                    _additionalImages[ i ].gameObject.SetActive( false );
                }
            }
        }
        private void HideAllAdditionalImages()
        {
            foreach ( var item in _additionalImages )
            {
                item.gameObject.SetActive( false );
            }
        }


        private Image GetOrCreateInstance( int index )
        {
            if ( _additionalImages.Count > index )
            {
                return _additionalImages[ index ];
            }
            else
            {
                var inst = Instantiate( _glyphImagePrefab, _imageParent );
                _additionalImages.Add( inst );
                return inst;
            }
        }

    }
}
