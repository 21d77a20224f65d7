/*
 * Publishes which buy entry holds the UI selection through the static
 * LockableBuyItemSelectedCondition.SelectedToBuyMonoBehaviour, and asks
 * CurrentSelectionLockedCondition to reevaluate on every select and deselect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class ToBuyMonoBehaviour: MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        private Selectable m_selectable;
        public Selectable Selectable => m_selectable;

        #region Unity Messages
        protected virtual void Awake()
        {
            // Cached once; Selectable is null when the GameObject has no Selectable.
            m_selectable = GetComponent<Selectable>();
        }
        #endregion

        public void OnSelect(BaseEventData eventData)
        {
            // on s'enregistre comme "current", puis on réévalue le lock
            LockableBuyItemSelectedCondition.SelectedToBuyMonoBehaviour = this;
            CurrentSelectionLockedCondition.ReevaluateState();
        }
        
        public void OnDeselect(BaseEventData eventData)
        {
            // si c'était bien nous, on retire la référence
            if (LockableBuyItemSelectedCondition.SelectedToBuyMonoBehaviour == this)
                LockableBuyItemSelectedCondition.SelectedToBuyMonoBehaviour = null;

            CurrentSelectionLockedCondition.ReevaluateState();
        }
    }
}
