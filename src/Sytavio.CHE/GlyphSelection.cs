/*
 * Asset describing which glyph prompts a UI layer shows and how GlyphDisplay lays them out:
 * whether to slide in, optional padding and alignment overrides, and a list of entries. Each entry
 * holds action ids, a localization table and key, and two condition lists. MeetsConditions decides
 * whether GlyphDisplay activates that entry.
 */
using Sytavio;

using System;

using Rewired;

using UnityEngine;

namespace Sytavio.CHE
{
    [CreateAssetMenu( fileName = "GlyphSelection", menuName = "Data/GlyphSelection", order = 0 )]
    public class GlyphSelection : ScriptableObject
    {
        [SerializeField]
        bool _animateIn = true;

        public bool AnimateIn => _animateIn;

        [SerializeField]
        GlyphEntry[] avaliableEntries;
        public GlyphEntry[] AvaliableEntries => avaliableEntries;

        [SerializeField]
        bool _hasPaddingOverride;
        [SerializeField]
        RectOffset _paddingOverride;

        public bool HasPaddingOverride => _hasPaddingOverride;
        public RectOffset PaddingOverride => _paddingOverride;

        [SerializeField]
        bool _hasChildAlignmentOverride;
        [SerializeField]
        TextAnchor _childAlignmentOverride = TextAnchor.LowerLeft;

        public bool HasChildAlignmentOverride => _hasChildAlignmentOverride;
        public TextAnchor ChildAlignmentOverride => _childAlignmentOverride;

        [Serializable]
        public class GlyphEntry
        {
            [ActionIdProperty(typeof(RewiredConsts.Action))]
            [SerializeField]
            int[] _actionIds = new int[] { -1 };

            [SerializeField]
            string _table = "Controller";
            [SerializeField]
            string _key;
            [SerializeField]
            Condition[] _conditionsToBeActive;
            [SerializeField]
            Condition[] _conditionsToBeInactive;

            public int[] ActionIds => _actionIds;
            public string LocalisationTable => _table;
            public string LocalisationKey => _key;

            /// <summary>
            /// Every condition in the active list must be valid and none in the inactive list may
            /// be. Null lists are ignored and empty lists pass. For example, active [A valid] with
            /// inactive [B valid] gives false because of B.
            /// </summary>
            public bool MeetsConditions()
            {
                if ( _conditionsToBeActive == null && _conditionsToBeInactive == null )
                {
                    return true;
                }
                if ( _conditionsToBeActive != null )
                {
                    foreach ( var condition in _conditionsToBeActive )
                    {
                        if ( !condition.IsValid() )
                        {
                            return false;
                        }
                    }
                }
                if ( _conditionsToBeInactive != null )
                {
                    foreach ( var condition in _conditionsToBeInactive )
                    {
                        if ( condition.IsValid() )
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
    }
}
