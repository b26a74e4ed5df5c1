/*
 * A base menu that pairs a UI object with an id and an OnEnable event. Enable fires the event
 * before showing the object, and Disable only hides it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.UI.Navigation
{
    public abstract class Menu
    {
        public UnityEngine.GameObject UIPrefab;
        public UnityEngine.Events.UnityEvent OnEnable = new UnityEngine.Events.UnityEvent();
        public string id;

        /// <summary>
        /// Listeners run while UIPrefab is still inactive, because it is activated only after the
        /// event is invoked.
        /// </summary>
        public void Enable()
        {
            OnEnable.Invoke();
            UIPrefab.SetActive(true);
        }

        public void Disable()
        {
            UIPrefab.SetActive(false);
        }
    }
}
