/*
 * Keeps the player's money as one integer and turns it into gold, silver and copper every frame
 * for display. Only the copy with authority becomes Instance, which the tables use to charge the
 * local player.
 */
using MEC;
using Mirror;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.RPG;
using Dravirel.UI.Inventory;
using System;
using UnityEngine;

namespace Dravirel.Economy
{
    /// <summary>
    /// Stores player money
    /// </summary>
    public class Wallet : NetworkBehaviour
    {
        public static Wallet Instance;
        public int money;

        public int[] moneyArray = new int[3];
        
        /// <summary>
        /// Sum of the difficulty's day-count gold bonus, its corruption gold bonus and the player's
        /// current gold stat.
        /// </summary>
        public float Rate => Difficulty.Instance.current.dayCountBonus.GetBonus(DayCounter.Instance.daysPassed, LootBonusType.Gold) + Difficulty.Instance.current.corruptionBonus.GetBonus(CorruptionManager.Instance.currentCorruption, LootBonusType.Gold) + Stats.Instance.gold.Current;

        public void Start()
        {
            if (hasAuthority)
                Instance = this;
        }

        void Update()
        {
            moneyArray = MoneySplitter.Split(money);
        }

        public void AddMoney(int value)
        {
            money += value;
            InventoryNotificator.Instance.NotifyMoney(value, true);
        }

        public void RemoveMoney(int value)
        {
            money -= value;
            // Keeps money from dropping below zero after a removal.
            money = (int) Mathf.Clamp(money, 0, 1000000000000);
        }

        public void RemoveMoneyOnDeath()
        {
            // Takes 15 percent, truncated. A balance of 1000 loses 150, and a balance of 6 loses
            // nothing because 0.9 truncates to 0.
            this.RemoveMoney((int) (this.money * 0.15f));
        }
    }
}
