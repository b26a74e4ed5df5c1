// Stand-in for Doozy's UIButton: its click, right-click, double-click, long-click and pointer enter/exit behaviours run their UnityEvent and send their game events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Doozy.Engine.UI
{
    [System.Serializable]
    public class UIAction
    {
        public UnityEvent Event = new UnityEvent();
        public List<string> GameEvents = new List<string>();

        public void Invoke(GameObject source)
        {
            Event.Invoke();
            foreach (var e in GameEvents.ToArray()) GameEventMessage.SendEvent(e, source);
        }
    }

    [System.Serializable]
    public class UIButtonBehavior
    {
        public bool Enabled = true;
        public UIAction OnTrigger = new UIAction();

        internal UIButtonBehavior Copy() => new UIButtonBehavior
        {
            Enabled = Enabled,
            OnTrigger = new UIAction { GameEvents = new List<string>(OnTrigger.GameEvents) }
        };
    }

    public class UIButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public UIButtonBehavior OnClick = new UIButtonBehavior();
        public UIButtonBehavior OnRightClick = new UIButtonBehavior();
        public UIButtonBehavior OnDoubleClick = new UIButtonBehavior();
        public UIButtonBehavior OnLongClick = new UIButtonBehavior();
        public UIButtonBehavior OnPointerEnter = new UIButtonBehavior();
        public UIButtonBehavior OnPointerExit = new UIButtonBehavior();

        /// <summary>A Unity Button on the same object triggers the click behaviour, as Doozy wires it.</summary>
        void Awake()
        {
            var button = GetComponent<UnityEngine.UI.Button>();
            if (button != null) button.onClick.AddListener(() => ExecuteClick());
        }

        public void ExecuteClick(bool debug = false) => Execute(OnClick, "click", debug);
        public void ExecuteRightClick(bool debug = false) => Execute(OnRightClick, "right click", debug);
        public void ExecuteDoubleClick(bool debug = false) => Execute(OnDoubleClick, "double click", debug);
        public void ExecuteLongClick(bool debug = false) => Execute(OnLongClick, "long click", debug);
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) => Execute(OnPointerEnter, "pointer enter", false);
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) => Execute(OnPointerExit, "pointer exit", false);

        void Execute(UIButtonBehavior behavior, string what, bool debug)
        {
            if (!behavior.Enabled || !isActiveAndEnabled) return;
            if (debug) Debug.Log("UIButton " + name + ": " + what);
            behavior.OnTrigger.Invoke(gameObject);
        }

        /// <summary>A copy gets its own behaviours: the game events are copied, run-time listeners are not.</summary>
        internal override void Cloned()
        {
            base.Cloned();
            OnClick = OnClick.Copy(); OnRightClick = OnRightClick.Copy(); OnDoubleClick = OnDoubleClick.Copy();
            OnLongClick = OnLongClick.Copy(); OnPointerEnter = OnPointerEnter.Copy(); OnPointerExit = OnPointerExit.Copy();
        }

        /// <summary>Drops the selection when this button holds it.</summary>
        public void DeselectButton()
        {
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
        }
    }
}
