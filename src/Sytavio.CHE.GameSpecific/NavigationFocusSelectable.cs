/*
 * A selectable tagged with a GameplayArea that hands gamepad focus to GamePadSelectionManager when
 * selected. While that manager reports HasFocus, the four FindSelectableOn overrides return null,
 * so ordinary UI navigation cannot leave this element. OnSelect asks the manager to focus the
 * area, passing a position and the stick direction when it can. OnDeselect always unfocuses.
 * GetTheoreticalNext lets callers still query the neighbour Unity would pick.
 */
using Sytavio.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE.GameSpecific
{
    public class NavigationFocusSelectable : Selectable
    {
        [SerializeField] private GameplayArea _gameplayArea = GameplayArea.None;
        
        public GameplayArea GameplayArea => _gameplayArea;

        
        
        /// <summary>
        /// Calls the base finders directly, bypassing the HasFocus block below, so it works even
        /// while focus is held. MoveDirection.None or any other value yields null.
        /// </summary>
        public Selectable GetTheoreticalNext(MoveDirection direction)
        {
            switch (direction)
            {
                case MoveDirection.Left:
                    return base.FindSelectableOnLeft();
                case MoveDirection.Up:
                    return base.FindSelectableOnUp();
                case MoveDirection.Right:
                    return base.FindSelectableOnRight();
                case MoveDirection.Down:
                    return base.FindSelectableOnDown();
            }

            return null;
        }
        
        public override Selectable FindSelectableOnDown()
        {
            // A null result makes the EventSystem move do nothing, so selection stays here while
            // the manager owns gamepad focus. The same rule applies to all four directions.
            if (SingletonMonoBehaviour<GamePadSelectionManager>.Instance.HasFocus)
            {
                return null;
            }

            return base.FindSelectableOnDown();
        }
        
        public override Selectable FindSelectableOnLeft()
        {
            if (SingletonMonoBehaviour<GamePadSelectionManager>.Instance.HasFocus)
            {
                return null;
            }

            return base.FindSelectableOnLeft();
        }
        
        public override Selectable FindSelectableOnRight()
        {
            if (SingletonMonoBehaviour<GamePadSelectionManager>.Instance.HasFocus)
            {
                return null;
            }

            return base.FindSelectableOnRight();
        }
        
        public override Selectable FindSelectableOnUp()
        {
            if (SingletonMonoBehaviour<GamePadSelectionManager>.Instance.HasFocus)
            {
                return null;
            }

            return base.FindSelectableOnUp();
        }

        
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            
            // With GameplayArea.None the element behaves like a plain selectable and requests no
            // focus.
            if (_gameplayArea == GameplayArea.None)
            {
                return;
            }

            // Uses whatever SelectableChangeManager reports as CurrentSelection. If it is missing
            // or has no RectTransform, execution falls through to the area-only call below.
            var selected = SingletonMonoBehaviour<SelectableChangeManager>.Instance.CurrentSelection;
            if (selected && selected.TryGetComponent<RectTransform>(out var rectTransform))
            {
                var corners = new Vector3[4];
                rectTransform.GetWorldCorners(corners);

                // Averages the four world corners to get the rectangle's centre. For example,
                // corners (0,0), (0,2), (4,2) and (4,0) give (2,1).
                var middle = (corners[0] + corners[1] + corners[2] + corners[3]) / 4;
                var player = Rewired.ReInput.players.GetPlayer(0);
                var horizontal = player.GetAxis(6);
                var vertical = player.GetAxis(7);
                // Axes 6 and 7 of player 0 form the x and y of the direction passed to the
                // manager.
                var direction = new Vector3(horizontal, vertical);
                SingletonMonoBehaviour<GamePadSelectionManager>.Instance.TryFocusGameplayArea(_gameplayArea, middle, direction);
                return;
            }
            
            SingletonMonoBehaviour<GamePadSelectionManager>.Instance.TryFocusGameplayArea(_gameplayArea);
        }
        
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            // Runs for every deselect, including elements whose area is None.
            SingletonMonoBehaviour<GamePadSelectionManager>.Instance.UnFocus();
        }
    }
}
