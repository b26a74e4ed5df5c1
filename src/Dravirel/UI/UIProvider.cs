/*
 * Inspector references to the chest loot window, the inventory window and the money viewer.
 */
using Dravirel.Economy.UI;
using UnityEngine;

namespace Dravirel.UI
{
    public class UIProvider : MonoBehaviour
    {
        public UIPartial chestLootWindow;
        public UIPartial inventoryWindow;
        public MoneyViewer moneyViewer;

        void Start()
        {
            
        }
    }
}
