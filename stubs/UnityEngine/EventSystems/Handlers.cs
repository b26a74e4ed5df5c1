// Stand-in for Unity's UI event handler interfaces and ExecuteEvents, which sends an event to the handlers on an object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>Calls the function on every live, enabled handler of type T on the object; true when one ran. As in
        /// Unity, a behaviour counts as enabled once its OnEnable has run: one not yet woken gets no event.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = new List<T>();
            foreach (var h in target.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled && b.enabledCalled) handlers.Add(h);
            // A handler that throws is logged and the others still run, as in Unity.
            foreach (var h in handlers)
                try { functor(h, eventData); }
                catch (System.Exception e) { Debug.LogException(e); }
            return handlers.Count > 0;
        }
    }
}
