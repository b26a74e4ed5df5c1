/*
 * A single on-screen toast for an item, money or XP change, created by InventoryNotificator and
 * destroyed after timeToExpire seconds of real time. One of SetValues, SetMoney(int, bool) or
 * SetXP(int) is called once to fill it and start the expiry coroutine. UpdateValues later adds to
 * the shown amount and restarts that timer. The money flag and a null item are what tell the three
 * kinds apart when a toast is reused.
 */
using TordeVel.Internationalization;
using Dravirel.Inventory;
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Dravirel.UI.Inventory
{
    public class InventoryNotification : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public GameObject adding;
        public GameObject removing;
        public List<GameObject> rarities;
        public float timeToExpire = 4;

        public int amount;

        public ItemInstance item;

        public bool isAdding;

        public bool updated = false;

        public bool money = false;

        public void SetValues(ItemInstance item, int amount, bool isAdding)
        {
            this.item = item;
            this.isAdding = isAdding;
            this.amount = amount;

            if(item.rarity != Dravirel.Item.Rarity.Common)
            {
              // The marker list is indexed by the rarity's integer value minus one, so a rarity
              // whose value is 2 turns on rarities[1]; Common shows no marker.
              rarities[(int)item.rarity - 1].SetActive(true);
            }

            if (isAdding)
            {
                adding.SetActive(true);
                removing.SetActive(false);
            }

            else
            {
                adding.SetActive(false);
                removing.SetActive(true);
            }

            SetUI();
            StartCoroutine("DestructionRoutine");
        }

        public void SetMoney(int amount, bool isAdding)
        {
            this.isAdding = isAdding;
            this.amount = amount;
            this.money = true;

            if (isAdding)
            {
                adding.SetActive(true);
                removing.SetActive(false);
            }

            else
            {
                adding.SetActive(false);
                removing.SetActive(true);
            }

            SetMoney();
            StartCoroutine("DestructionRoutine");
        }

        public void SetXP(int amount)
        {
            this.amount = amount;
            SetXP();
            StartCoroutine("DestructionRoutine");
        }

        public void UpdateValues(int amount)
        {
            // Stopping by name works because every start of this coroutine also uses the name
            // string.
            StopCoroutine("DestructionRoutine");
            this.updated = true;
            this.amount += amount;

            if(this.money)
            {
              SetMoney();
            }

            else
            {
            SetUI();
            }
            StartCoroutine("DestructionRoutine");
        }

        public IEnumerator DestructionRoutine()
        {
            updated = false;
            // Real-time wait, so the toast still expires while the game's time scale is zero.
            yield return new WaitForSecondsRealtime(timeToExpire);
            if(updated == false)
            {
              Destroy(this.gameObject);
            }

        }



        public void SetUI()
        {
            // Example: adding 3 of an item gives "x3 " followed by the item's localized title.
            var addingOrRemoving = isAdding ? "x" : "-";
            this.text.text = addingOrRemoving + amount + " " + InternationalizationManager.GetString(item.item.ID, 0 , item.item.defaultTitle);
        }

        public void SetMoney()
        {
            string addingOrRemoving = isAdding ? "+" : "-";


            string type = InternationalizationManager.GetString("copper", 0 , "");
            // Integer division drops the remainder. 12345 shows as 1 with the "gold" string, 250
            // as 2 with "silver", and 99 stays 99 with "copper".
            int division = 1;

            //Utilizando multiplicadores se for maior que 100 ou 10000
            if(amount >= 10000)
            {
              type = InternationalizationManager.GetString("gold", 0 , "");
              division = 10000;
            }

            else
            {
              if(amount >= 100)
              {
                type = InternationalizationManager.GetString("silver", 0 , "");
                division = 100;
              }
            }




            this.text.text = addingOrRemoving + (amount/division) + " " + type;
        }

        public void SetXP()
        {
          this.text.text = "+" + amount + " XP";
        }
    }
}
