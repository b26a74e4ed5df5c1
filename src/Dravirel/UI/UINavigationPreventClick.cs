/*
 * Keeps keyboard or gamepad selection from being lost to mouse clicks. On any press of the left,
 * right or middle button it reselects the grid's current item, or the EventSystem's first selected
 * object when the grid has none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI
{
    public class UINavigationPreventClick : MonoBehaviour
    {
        public ItemGridStateHolder _itemGridStateHolder;

        private GameObject currentButton;
        private EventSystem eventSystem;
        
        void Start()
        {
            // Needs a GameObject named exactly "EventSystem" in the scene.
            eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();

            currentButton = _itemGridStateHolder.currentSelected;

        }

        // Update is called once per frame
        void Update()
        {
            // GetMouseButtonDown is true only on the frame the button goes down, so holding a
            // button reselects once.
            if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
            {
                currentButton = _itemGridStateHolder.currentSelected;
                if(currentButton != null)
                {
                    eventSystem.SetSelectedGameObject(currentButton);
                }
                else
                {
                    eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
                }
            }
        }
    }
}
