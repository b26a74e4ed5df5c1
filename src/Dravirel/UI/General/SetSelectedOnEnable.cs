/*
 * Whenever this object is enabled, sets the assigned object as the event system's current
 * selection, if one is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI.General
{
    public class SetSelectedOnEnable : MonoBehaviour
    {
        public GameObject select;

        private void OnEnable()
        {
            if (select != null)
                EventSystem.current.SetSelectedGameObject(select);
        }
    }
}
