/*
 * Updates the item action prompts every frame from the currently selected UI object. If nothing is
 * selected or the selection has no Slot, it returns and every prompt keeps its last state. An
 * empty slot hides all prompts, while a filled one always shows both drop prompts and its slot
 * type decides the rest. Equipment shows unequip; inventory shows equip for gear or use for
 * consumables, plus a favorite or unfavorite prompt. Storage and shortcut slots leave equip, use
 * and unequip as they were.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.Item.UI
{
    public class UIItemActionLabel : MonoBehaviour
    {
        public GameObject equip;
        public GameObject unequip;
        public GameObject use;
        public GameObject drop;
        public GameObject favorite;
        public GameObject unfavorite;
        public GameObject drop10x;

        void Update()
        {
            EquipOrUse();
        }

        public void EquipOrUse()
        {
            GameObject current = EventSystem.current.currentSelectedGameObject;

            if (current == null)
                return;

            Slot slot = current.GetComponent<Slot>();

            if (slot == null)
                return;

            ItemEntity item = slot.item;            
            
            if (slot.item != null)
            {
                switch (slot.slotType)
                {
                    // Equipment slots never offer equip or use, and the favorite prompts are not
                    // changed here.
                    case SlotType.Equipment:
                        equip.SetActive(false);
                        use.SetActive(false);
                        unequip.SetActive(true);
                        break;
                    // Inventory gear shows equip only, consumables show use only, and any other
                    // type shows none of the three.
                    case SlotType.Inventory:
                        if (
                            item.data.type == ItemType.Accessories ||
                            item.data.type == ItemType.Armors ||
                            item.data.type == ItemType.Helmets ||
                            item.data.type == ItemType.Weapons
                        )
                        {
                            equip.SetActive(true);
                            use.SetActive(false);
                            unequip.SetActive(false);
                        }
                        else if (item.data.type == ItemType.Consumables || item.data.type == ItemType.Weapons)
                        {
                            equip.SetActive(false);
                            use.SetActive(true);
                            unequip.SetActive(false);
                        }
                        else
                        {
                            equip.SetActive(false);
                            use.SetActive(false);
                            unequip.SetActive(false);
                        }

                        // The slot's favorite marker picks the opposite prompt, so a marked
                        // consumable offers unfavorite. Non-consumables leave both favorite
                        // prompts untouched.
                        if (item.data.type == ItemType.Consumables)
                            if (slot.favorite.activeSelf)
                            {
                                unfavorite.SetActive(true);
                                favorite.SetActive(false);
                            }
                            else
                            {
                                unfavorite.SetActive(false);
                                favorite.SetActive(true);
                            }

                        break;
                }

                drop.SetActive(true);
                drop10x.SetActive(true);
            }
            else
            {
                equip.SetActive(false);
                use.SetActive(false);
                unequip.SetActive(false);
                drop.SetActive(false);
                drop10x.SetActive(false);
                unfavorite.SetActive(false);
                favorite.SetActive(false);
            }
        }
    }
}
