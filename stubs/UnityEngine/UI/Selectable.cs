// Stand-in for Unity's UnityEngine.UI.Selectable (engine not available here): interactable state (with parent CanvasGroups), selection through the EventSystem, explicit and automatic navigation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// No transition or target graphic is kept, so selection and interactable changes alter no
    /// colours or sprites, unlike Unity.
    /// </summary>
    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField] private bool m_Interactable = true;

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllowInteraction();
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }

            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// The body is empty here, where Unity records the selected state and runs the visual
        /// transition.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right:
                    Navigate(eventData, FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    Navigate(eventData, FindSelectableOnUp());
                    break;
                case MoveDirection.Left:
                    Navigate(eventData, FindSelectableOnLeft());
                    break;
                case MoveDirection.Down:
                    Navigate(eventData, FindSelectableOnDown());
                    break;
            }
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnLeft;
            }

            return (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSelectable(Vector3.left) : null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnRight;
            }

            return (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSelectable(Vector3.right) : null;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnUp;
            }

            return (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(Vector3.up) : null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return m_Navigation.selectOnDown;
            }

            return (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(Vector3.down) : null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            base.OnDisable();
        }

        private Selectable FindSelectable(Vector3 direction)
        {
            // Distance is measured from the transform's position along world axes, where Unity
            // starts from the edge of this Selectable's rect and turns the direction by its
            // rotation, so picks can differ for wide or rotated elements.
            Vector3 origin = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable candidate in s_Selectables)
            {
                if (candidate == this || !candidate.IsInteractable() || candidate.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }

                Vector3 toCandidate = candidate.transform.position - origin;
                float dot = Vector3.Dot(direction, toCandidate);
                if (dot <= 0f)
                {
                    continue;
                }

                float score = dot / toCandidate.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = candidate;
                }
            }

            return best;
        }

        private void Navigate(AxisEventData eventData, Selectable target)
        {
            if (target != null && target.IsActive())
            {
                eventData.selectedObject = target.gameObject;
            }
        }

        private bool GroupsAllowInteraction()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }

                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }

            return true;
        }
    }
}
