/*
 * Adds picked-up items to the inventory, topping up a partial stack before starting new ones. It
 * then plays the loot sound and renumbers every collection's indexOnLoot to its list position.
 * AddMoney only plays the sound.
 */
using Dravirel.Items;
using Dravirel.Scriptable;
using Dravirel.UI.Inventory;
using UnityEngine;

namespace Dravirel.Inventory
{
    public class InventoryManipulator : MonoBehaviour
    {
        public Inventory inventory;

        public InventoryNotificator notificator;

        public Project.Framework.Sound.LootAudio lootAudio;

        public void AddItem(Scriptable.Item item, int amount)
        {
            if (item.stackable) {

                var found = inventory.items.FindAll((i) => { return ( i.item == item ); });

                if ( found.Count > 0 ) 
                {
                    // Only the first stack under 99 is topped up; the rest of the amount goes into
                    // one new collection.
                    var collect = found.Find((i) => { return i.amount < 99; } );
        
                    if (collect != null)
                    {
                        int amout = collect.amount + amount;

                        if (amout <= 99) {
                            collect.amount = amout; 
                        } else 
                        {
                            collect.amount = 99;

                            // Example: a stack of 95 plus 10 gives 105, so the stack is set to 99
                            // and a new collection of 6 is added.
                            int extra = amout - 99;

                            inventory.Add(new ItemCollection(extra, item));
                        }
                    } 
                    else
                    {
                        inventory.Add(new ItemCollection(amount, item));
                    }
                } 
                else
                {
                    inventory.Add(new ItemCollection(amount, item));
                }
            } 
            else
            {
                // Non-stackable items always add one collection of amount 1, whatever amount was
                // passed.
                inventory.Add(new ItemCollection(1, item));
            }

            lootAudio.Play();
        
            SetIndex();
        }
        public void AddMoney(ItemCollection item) {
            lootAudio.Play();
        }

        public void SetIndex() 
        {
            int index = 0;

            inventory.items.ForEach((i) => 
            {
                // Each collection's indexOnLoot ends up equal to its position in the list,
                // starting at 0.
                i.indexOnLoot = index++;
            });
        }
    }
}
