/*
 * One row of the loot window. Load fills the name, amount and icon from an ItemStack and lights
 * the frame for its rarity, and the row's button takes that stack through GetLoot. Rows are
 * pooled, so Load turns off every frame before enabling one.
 */
using System.Collections.Generic;
using Dravirel.Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rarity = Dravirel.Item.Rarity;

namespace Dravirel.Economy
{
    public class LootWindowStackView : MonoBehaviour
    {
        public Button itemBtn;


        public ItemStack stack;

        [Header("Rarities")]
        public List<GameObject> rarities = new List<GameObject>();

        public Image icon;

        public TextMeshProUGUI itemName;

        public TextMeshProUGUI itemAmount;

        public void Start()
        {
            // Start runs once per pooled object, so reused rows keep a single listener.
            itemBtn.onClick.AddListener(Get);
        }

        void Get()
        {
            stack.GetLoot();
        }

        public void Load(ItemStack stack)
        {
            this.stack = stack;

            itemName.text = this.stack.instance.item.defaultTitle;

            // The count is shown only above 1, so single items display no number.
            if(stack.amount > 1)
            {
                itemAmount.gameObject.SetActive(true);
                itemAmount.text = stack.amount.ToString();
            }
            else
            {
                itemAmount.gameObject.SetActive(false);
            }

            icon.sprite = stack.instance.item.sprite;

            rarities.ForEach(r => {
                if(r != null) r.SetActive(false);
            });

            // The rarities list is indexed by position, with 1 for Uncommon through 4 for
            // Legendary. Common and Corrupted show no frame, and index 0 is never enabled here.
            switch (stack.instance.rarity)
            {
                case Rarity.Common:
                    break;
                case Rarity.Uncommon:
                    rarities[1].SetActive(true);
                    break;
                case Rarity.Rare:
                    rarities[2].SetActive(true);
                    break;
                case Rarity.Epic:
                    rarities[3].SetActive(true);
                    break;
                case Rarity.Legendary:
                    rarities[4].SetActive(true);
                    break;
                case Rarity.Corrupted:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
