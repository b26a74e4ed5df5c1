/*
 * Acts as one build option button: a click sends BuildOnLot with this slot as sender and its
 * building type as data, and LotDetector reads the items list from the sender as the cost of that
 * building.
 */
using com.ootii.Messages;
using Dravirel.Item.Scriptable;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.City.UI
{
    using Item = Dravirel.Item.Scriptable.Item;
    public class CitySlot : MonoBehaviour
    {
        public BuildingType type;
        public List<BuildingItemStack> items = new List<BuildingItemStack>();

        private Button _button;

        void Awake()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClickButton);
        }

        private void OnClickButton()
        {
            MessageDispatcher.SendMessage(this, "BuildOnLot", type);
        }
    }

    [System.Serializable]
    public class BuildingItemStack
    {
        public Item item;
        /// <summary>
        /// Minimum count required; compared against PlayerInventory.Instance.Has for the item.
        /// </summary>
        public int amount;
    }
}
