/*
 * Holds the affix list and draws random prefixes and suffixes for items. Each draw rolls against
 * chanceToGainAffix and keeps affixes of the asked kind whose tier the player level allows, then
 * picks one. A weapon-only pick becomes null for non-weapons instead of drawing again. The id
 * lookups return the first affix of the asked kind with that id, or null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.AI;
using Dravirel.Helpers;
using Dravirel.Item.Scriptable;
using Dravirel.Loot;
using Dravirel.RPG;

namespace Dravirel.Scripts
{
    public class AffixDatabase : MonoBehaviour
    {
        public static AffixDatabase Instance;
        public List<Affix> affixes = new List<Affix>();
        
        /// <summary>
        /// Threshold on a roll over the range 0 to 10000; only rolls above it go on, so raising it
        /// makes affixes rarer.
        /// </summary>
        public float chanceToGainAffix = 5000f;
        
        [Header("Color")]
        public List<ElementalTextColor> elementalTextColors = new List<ElementalTextColor>();

        private void Awake()
        {
            Instance = this;
        }
        
        public Affix GetSuffix(bool isWeapon)
        {
            if (PXDice.Range(0, 10000) > chanceToGainAffix)
            {
                var suffixes = affixes.FindAll(a => !a.isPrefix);

                try
                {
                    // An affix needs a level of at least five times its tier, so tier 3 needs
                    // level 15; if the level lookup throws, the unfiltered list stays.
                    suffixes = suffixes.FindAll(a => a.minTier * 5 <= Level.Instance.current);
                }
                catch (System.Exception)
                {
                }

                if (suffixes.Count > 0)
                {
                    var affix = suffixes[PXDice.Range(0, suffixes.Count)];

                    if (affix != null)
                    {
                        // A weapon-only pick for a non-weapon returns null without a redraw, so
                        // non-weapons get affixes less often.
                        if (affix.isWeaponOnly && !isWeapon)
                        {
                            return null;
                        }
                        else
                        {
                            return affix;
                        }
                    }
                }
            }

            return null;
        }

        public Affix GetPrefix(bool isWeapon)
        {
            if (PXDice.Range(0, 10000) > chanceToGainAffix)
            {
                var prefixes = affixes.FindAll(a => a.isPrefix);
                
                try
                {
                    // Same tier filter as in GetSuffix.
                    prefixes = prefixes.FindAll(a => a.minTier * 5 <= Level.Instance.current);
                }
                catch (System.Exception)
                {
                }
                
                if (prefixes.Count > 0)
                {
                    var affix = prefixes[PXDice.Range(0, prefixes.Count)];

                    if (affix != null)
                    {
                        if (affix.isWeaponOnly && !isWeapon)
                        {
                            return null;
                        }
                        else
                        {
                            return affix;
                        }
                    }
                }
            }

            return null;
        }

        public Affix GetPrefix(string id)
        {
            // With duplicate ids, the first in the list wins.
            var affix = affixes.FirstOrDefault(a => a.isPrefix && a.id == id);

            if (affix != null)
            {
                return affix;
            }
            
            return null;
        }

        public Affix GetSuffix(string id)
        {
            var affix = affixes.FirstOrDefault(a => !a.isPrefix && a.id == id);

            if (affix != null)
            {
                return affix;
            }
            
            return null;
        }

    }
}
