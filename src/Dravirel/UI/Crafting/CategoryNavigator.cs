/*
 * Gives the EventSystem its initial selection, the first object, once in Awake and again in Start,
 * which runs after the Awake calls of the objects loaded with it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.UI.Crafting
{
    public class CategoryNavigator : MonoBehaviour
    {
        public GameObject first;
        public GameObject current;
        public EventSystem eventSystem;

        private void Awake()
        {
            Initialize();
        }

        private void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            eventSystem.SetSelectedGameObject(first);
        }
    }
}
