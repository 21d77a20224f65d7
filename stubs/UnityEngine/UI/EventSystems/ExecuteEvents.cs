// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents (engine not available here): sends an event to the active handlers on a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This stub carries only the select, deselect, move and pointer-exit functors, unlike Unity,
    /// which has one for each handler interface, such as pointerClickHandler and submitHandler.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler { get; } = (handler, eventData) => handler.OnSelect(eventData);

        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (handler, eventData) => handler.OnDeselect(eventData);

        public static EventFunction<IMoveHandler> moveHandler { get; } = (handler, eventData) => handler.OnMove(ValidateEventData<AxisEventData>(eventData));

        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (handler, eventData) => handler.OnPointerExit(ValidateEventData<PointerEventData>(eventData));

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T result))
            {
                throw new ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
            }

            return result;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }

            List<T> handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    handlers.Add(handler);
                }
            }

            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return handlers.Count > 0;
        }
    }
}
