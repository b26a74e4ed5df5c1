/*
 * Singleton that turns inventory, wallet and XP changes into InventoryNotification toasts under a
 * container. Each call first drops entries whose objects were already destroyed. It then either
 * merges the change into a matching live toast or instantiates the prefab and tracks the new one,
 * and item and money calls also play their sound.
 */
using System.Collections.Generic;
using Dravirel.Inventory;
using Sirenix.Utilities;
using UnityEngine;


namespace Dravirel.UI.Inventory
{
    public class InventoryNotificator : MonoBehaviour
    {
        public List<InventoryNotification> notifications = new List<InventoryNotification>();

        public static InventoryNotificator Instance;

        public GameObject container;
        public GameObject prefab;

        public AudioSource itemAudio;
        public AudioSource walletAudio;

        void Start()
        {
            // Instance is set in Start, so callers only see it once this component has started.
            Instance = this;
        }

        public void Notify(ItemInstance item, int amount, bool isAdding = true)
        {

          notifications.RemoveAll(n => n == null);
          InventoryNotification i = null;

          if(!notifications.IsNullOrEmpty())
          {
            // A toast matches only when it shows the same item ID in the same direction; a gain
            // and a loss of one item stay separate.
            i = notifications.Find(n => n.item != null && n.item.item != null && n.item.item.ID.Equals(item.item.ID) && isAdding == n.isAdding);
          }



            if (i != null)
            {
                //add
                i.UpdateValues(amount);
            }

            else
            {
                InventoryNotification notif = GameObject.Instantiate(prefab, container.transform).GetComponent<InventoryNotification>();
                notif.SetValues(item, amount, isAdding);
                this.notifications.Add(notif);
            }

            itemAudio.Play();
        }

        public void NotifyMoney(int amount, bool isAdding)
        {
          notifications.RemoveAll(n => n == null);

          InventoryNotification i = null;
          // Any live money toast is reused whatever isAdding is, and its sign stays the one set
          // when it was created.
          i = notifications.Find(n => n.money);

            if (i != null)
            {
                //add
                i.UpdateValues(amount);
            }

            else
            {
                InventoryNotification notif = GameObject.Instantiate(prefab, container.transform).GetComponent<InventoryNotification>();
                notif.SetMoney(amount, isAdding);
                this.notifications.Add(notif);
            }

            walletAudio.Play();

        }

        public void NotifyXP(int amount)
        {
          notifications.RemoveAll(n => n == null);

          InventoryNotification i = null;
          i = notifications.Find(n => !n.money && n.item == null);

            if (i != null)
            {
                //add
                i.amount += amount;
                // The XP toast's amount and text are updated directly, so its expiry timer is not
                // restarted as UpdateValues would do.
                i.SetXP();
            }

            else
            {
                InventoryNotification notif = GameObject.Instantiate(prefab, container.transform).GetComponent<InventoryNotification>();
                notif.SetXP(amount);
                this.notifications.Add(notif);
            }
        }

    }
}
