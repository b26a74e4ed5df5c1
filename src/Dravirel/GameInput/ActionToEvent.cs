/*
 * Turns Rewired button input into UnityEvents: each frame every UIAction in list is checked, and
 * its onTrigger fires for each listed action name whose button went down, or is repeating when
 * repeat is set. The whole check is skipped while a rebind is capturing input or ConsoleStun
 * reports open. Entries with needToBeSelected only run while this GameObject is the EventSystem's
 * current selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Dravirel.GameInput
{
    /// <summary>
    /// Dispara um UnityEvent com o input pressionado
    /// </summary>
    public class ActionToEvent : MonoBehaviour
    {
        public List<UIAction> list;

        private float counter = 0;

        private bool selected => EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null
            && EventSystem.current.currentSelectedGameObject == gameObject;

        private void Update()
        {
            // Rebind sets this flag while it waits for a new binding and clears it 0.1 s after
            // saving, so the key being bound does not also trigger UI actions.
            if (ButtonHolder.isRebiding)
            {
                return;
            }

            if (ConsoleStun.Instance != null)
            {
                if (ConsoleStun.Instance.open)
                {
                    return;
                }
            }

            foreach (UIAction action in list)
            {
                if (action.needToBeSelected)
                {
                    if (!selected)
                    {
                        continue;
                    }
                }

                // onTrigger can fire several times in one frame, once for each listed action whose
                // button matches at the same time.
                foreach (string act in action.actions)
                {
                    if (action.repeat)
                    {
                        if (ButtonHolder.player.GetButtonRepeating(act))
                        {
                            action.onTrigger.Invoke();
                        }
                    }
                    else
                    {
                        if (ButtonHolder.player.GetButtonDown(act))
                        {
                            action.onTrigger.Invoke();
                        }
                    }
                }
            }
        }

        [System.Serializable]
        public struct UIAction
        {
            public List<string> actions;
            public bool repeat;
            public bool needToBeSelected;
            public UnityEvent onTrigger;
        }
    }
}
