/*
 * Polls the current EventSystem's selected object every frame and raises the static
 * OnSelectionChanged event only when it differs from the last one seen. Listeners get one call per
 * change, not one per frame.
 */
using System;
using Sytavio.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sytavio.CHE
{
    // Watches the EventSystem's selection and tells who is interested when it changes.
    public class SelectableChangeManager : SingletonMonoBehaviour<SelectableChangeManager>
    {
        #region Events

        public static Action<GameObject> OnSelectionChanged;

        #endregion

        #region Fields

        private GameObject m_CurrentSelection;

        #endregion

        #region Properties

        public GameObject CurrentSelection => m_CurrentSelection;

        #endregion

        #region Unity Events

        private void Update()
        {
            // A missing EventSystem counts as no selection, so losing it reports null once.
            GameObject selection = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if (selection == m_CurrentSelection)
            {
                return;
            }

            m_CurrentSelection = selection;
            OnSelectionChanged?.Invoke(selection);
        }

        #endregion
    }
}
