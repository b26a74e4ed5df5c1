/*
 * Holds one rolled copy of an item asset with its rarity, affixes, power and mythic level.
 * InitPassives builds passive objects from both affixes and initialises each Passive component
 * found on them. RemovePassives removes those effects, destroys the objects through Relics and
 * empties the list, so passives exist between a call to InitPassives and the next RemovePassives.
 */
using System.Collections.Generic;
using System;
using Dravirel.Data;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.Passives;
using UnityEngine;
using Dravirel.Relics;

namespace Dravirel.Inventory
{
    [Serializable]
    public class ItemInstance
    {
        public Item.Scriptable.Item item;
        public Rarity rarity;
        public Affix prefix;
        public Affix suffix;
        public int power;
        public int mythic;

        /// <summary>
        /// A mythic level of 0 means no bonus and gives a multiplier of 1; any other level is read
        /// from the balancing curve.
        /// </summary>
        public float Mythic {
            get {
                if (mythic != 0)
                    return Items.ItemBalancing.Instance.mythicMultiplier.Evaluate(mythic);
                return 1;
            }
        }

        public List<GameObject> passives = new List<GameObject>();

        public ItemInstance(Item.Scriptable.Item item, Rarity rarity = Rarity.Common, Affix prefix = null, Affix suffix = null, int power = 0, int mythic = 0)
        {
            this.item = item;
            this.rarity = rarity;
            this.prefix = prefix;
            this.suffix = suffix;
            this.power = power;
            this.mythic = mythic;
            
            // Reagents, consumables, NaN-typed items and a null item never keep affixes, whatever
            // was passed in.
            if (item != null)
            {
                if (item.type == ItemType.Reagents || item.type == ItemType.Consumables || item.type == ItemType.NaN)
                {
                    this.prefix = null;
                    this.suffix = null;
                }
            }
            else
            {
                this.prefix = null;
                this.suffix = null;
            }
        }

        public void InitPassives()
        {
            if (prefix != null)
                foreach(var i in prefix.passives)
                    passives.Add(i.Build());

            if (suffix != null)
                foreach(var i in suffix.passives)
                    passives.Add(i.Build());

            foreach(var i in passives)
            {
                Passive passive = i.GetComponent<Passive>();

                if (passive != null)
                    passive.Init();
            }
        }

        /// <summary>
        /// Each passive is told to remove its effect before Relics destroys its object; clearing
        /// the list afterwards lets InitPassives rebuild from scratch.
        /// </summary>
        public void RemovePassives()
        {
            foreach (var i in passives)
            {
                Passive passive = i.GetComponent<Passive>();

                if (passive != null)
                    passive.RemovePassive();

                Relics.Relics.Instance.DestroyPassives(i);
            }

            passives.Clear();
        }

        /// <summary>
        /// Fifth-degree polynomial of p with no constant term, so p = 0 gives 0 and p = 1 gives
        /// about 6.84.
        /// </summary>
        public float PowerFunction(int p)
        {
            return 0.000067f * Mathf.Pow(p, 5) - 0.003333f * Mathf.Pow(p, 4) + 0.091667f * Mathf.Pow(p, 3) - 
                0.916667f * Mathf.Pow(p, 2) + 7.666667f * p;
        }
    }
}
