/*
 * Tracks the single UI window currently open, as set by controllers through
 * SetCurrentOpenedUIPartial. On Escape it closes that window and unfreezes the player unit.
 */
using Dravirel.Inventory;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.UI
{
    public class UIManager : MonoBehaviour
    {
        public IUIController currentUIPartial;
        private UIProvider _provider;
        private Dravirel.Inventory.Inventory _inventory;
        private void Awake()
        {
            _provider = GetComponent<UIProvider>();
            // Needs an object tagged "Inventory" with an Inventory component in the scene by the
            // time Awake runs.
            _inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Inventory.Inventory>();
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                // NavigableUIController.Close clears currentUIPartial itself; other controllers
                // leave it set after closing.
                if(currentUIPartial != null)
                {
                    currentUIPartial.Close();
                    PlayerManager.unit.Networkparalized = false;
                }
            }


            OpeningManagement();
        }



        private void OpeningManagement()
        {
        }

        public void SetCurrentOpenedUIPartial(IUIController partial)
        {
            currentUIPartial = partial;
        }
    }
}
