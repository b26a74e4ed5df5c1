/*
 * Holds the player's combat attributes, elemental resistances, elemental damage ranges and
 * elemental bonuses, and does the elemental maths used when computing damage. Every copy builds
 * its lookup lists in Start. Only the copy with authority becomes the static Instance. Each frame
 * it refreshes rawValue and spirit decay, and every five seconds it regenerates health and mana.
 * Every two seconds it pushes armor, magic armor and weapon element through a Command and then a
 * ClientRpc, and other copies store those values in _armor, _magicArmor and weaponElement. Server
 * commands also revive NPCs, throttle holy heal effects and time the heaven shield.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using com.ootii.Messages;
using Dravirel.Helpers;
using Dravirel.Rooms;
using Dravirel.NPCS;
using Dravirel.Rooms.Dungeons;
using UnityEngine;
using UnityEngine.Events;
using Dravirel.MONNetwork.Core;


namespace Dravirel.RPG
{
    public class Stats : NetworkBehaviour
    {
        /// <summary>
        /// Set only on the authoritative copy, so it refers to the locally owned player's stats.
        /// </summary>
        public static Stats Instance;

        /// <summary>
        /// Used both as the first delay and as the repeat interval for ProcessRegeneration.
        /// </summary>
        int regenerationTime = 5; // seconds


        public Attribute armor;
        public Attribute magicArmor;
        public Attribute attack;
        public Attribute magicAttack;
        public Attribute moveSpeed;
        public Attribute attackSpeed;
        public Attribute critical;
        public Attribute cooldownReduction;
        public Attribute fishingPower;
        public Attribute gatheringPower;
        public Attribute healthRegeneration;
        public Attribute manaRegeneration;
        public Attribute spirit;
        public Attribute drain;
        public Attribute retaliation;
        public Attribute xp;
        public Attribute gold;
        public Attribute loot;
        public Attribute rng;

        /// <summary>
        /// Holds only the ten attributes added in LoadAttributesOnList. Regeneration, spirit,
        /// drain, xp, gold and the others are not in it, so SetRawValue and ShowAll skip them.
        /// </summary>
        List<Attribute> attributes = new List<Attribute>();
        Dictionary<string, float> attributesDict = new Dictionary<string, float>();

        PXInterval StatsBroadcastInterval;
        PXInterval syncClock;

        [Header("Resists")]
        public Resistance fire = new Resistance(Elements.Fire);
        public Resistance ice = new Resistance(Elements.Ice);

        public Resistance water = new Resistance(Elements.Water);
        public Resistance earth = new Resistance(Elements.Earth);

        public Resistance air = new Resistance(Elements.Air);
        public Resistance holy = new Resistance(Elements.Holy);
        public Resistance blood = new Resistance(Elements.Blood);
        public Resistance arcane = new Resistance(Elements.Arcane);
        public Resistance corruption = new Resistance(Elements.Corruption);
        public Resistance nature = new Resistance(Elements.Nature);

        [HideInInspector]
        public List<Resistance> resistances = new List<Resistance>();
        /// <summary>
        /// Runs once from Start. Lookups by element take the first matching entry, so list order
        /// decides which entry wins if an element appears twice.
        /// </summary>
        void LoadResistanceOnList()
        {
            resistances.Add(fire);
            resistances.Add(ice);

            resistances.Add(water);
            resistances.Add(earth);

            resistances.Add(air);
            resistances.Add(holy);
            resistances.Add(blood);
            resistances.Add(arcane);
            resistances.Add(corruption);
            resistances.Add(nature);
        }

        public ElementalDamage fireDamage  = new ElementalDamage(Elements.Fire);
        public ElementalDamage iceDamage = new ElementalDamage(Elements.Ice);
        public ElementalDamage waterDamage = new ElementalDamage(Elements.Water);
        public ElementalDamage earthDamage = new ElementalDamage(Elements.Earth);
        public ElementalDamage airDamage = new ElementalDamage(Elements.Air);
        public ElementalDamage holyDamage = new ElementalDamage(Elements.Holy);

        public ElementalDamage bloodDamage = new ElementalDamage(Elements.Blood);
        public ElementalDamage arcaneDamage = new ElementalDamage(Elements.Arcane);
        public ElementalDamage corruptionDamage = new ElementalDamage(Elements.Corruption);
        public ElementalDamage natureDamage = new ElementalDamage(Elements.Nature);

        [HideInInspector]
        public List<ElementalDamage> elementalDamages = new List<ElementalDamage>();
        void LoadElementalDamageOnList()
        {
            elementalDamages.Add(fireDamage);
            elementalDamages.Add(iceDamage);
            elementalDamages.Add(waterDamage);
            elementalDamages.Add(earthDamage);
            elementalDamages.Add(airDamage);
            elementalDamages.Add(holyDamage);

            elementalDamages.Add(bloodDamage);
            elementalDamages.Add(arcaneDamage);
            elementalDamages.Add(corruptionDamage);
            elementalDamages.Add(natureDamage);
        }

        [Header("Elemental Bonus")]
        public Resistance fireBonus = new Resistance(Elements.Fire);
        public Resistance iceBonus = new Resistance(Elements.Ice);

        public Resistance waterBonus = new Resistance(Elements.Water);
        public Resistance earthBonus = new Resistance(Elements.Earth);

        public Resistance airBonus = new Resistance(Elements.Air);
        public Resistance holyBonus = new Resistance(Elements.Holy);
        public Resistance bloodBonus = new Resistance(Elements.Blood);
        public Resistance arcaneBonus = new Resistance(Elements.Arcane);
        public Resistance corruptionBonus = new Resistance(Elements.Corruption);
        public Resistance natureBonus = new Resistance(Elements.Nature);

        [HideInInspector]
        public List<Resistance> bonuses = new List<Resistance>();
        void LoadBonusOnList()
        {
            bonuses.Add(fireBonus);
            bonuses.Add(iceBonus);

            bonuses.Add(waterBonus);
            bonuses.Add(earthBonus);

            bonuses.Add(airBonus);
            bonuses.Add(holyBonus);
            bonuses.Add(bloodBonus);
            bonuses.Add(arcaneBonus);
            bonuses.Add(corruptionBonus);
            bonuses.Add(natureBonus);
        }

        /// <summary>
        /// Written only by the sync command and RPC, and only on copies without authority.
        /// </summary>
        [HideInInspector]
        public float _armor;
        [HideInInspector]
        public float _magicArmor;

        [Header("Elemental Damages")]
        public Elements weaponElement;
        
        /// <summary>
        /// Reduces damage by the matching resistance amount, read as a percentage. An element with
        /// no entry passes through unchanged.
        /// </summary>
        public float ApplyResistanceOnDamage(float damage, Elements element)
        {
            Resistance res = resistances.FirstOrDefault(e => e.element == element);

            if (res != null)
            {
                return damage - (damage * (res.amount / 100));
            }

            return damage;
        }

        public bool immuneToLava;

        public bool protectedByHeavenShield;

        void Start()
        {
            // The lists are built before the authority check, so every copy has them filled, with
            // or without authority.
            LoadAttributesOnList();
            LoadResistanceOnList();
            LoadElementalDamageOnList();
            LoadBonusOnList();

            if (!hasAuthority)
                return;

            Instance = this;


            
            // Armor and weapon element are sent once right away and then every two seconds, so
            // other copies catch up within two seconds of a change.
            syncClock = new PXInterval(2);
            syncClock.OnInterval += OnSyncTick;
            syncClock.StartInterval();
            SendData();

            InvokeRepeating("ProcessRegeneration", regenerationTime, regenerationTime);
        }

        void LoadAttributesOnList()
        {
            attributes.Add(armor);
            attributes.Add(magicArmor);
            attributes.Add(attack);
            attributes.Add(magicAttack);
            attributes.Add(critical);

            attributes.Add(moveSpeed);
            attributes.Add(attackSpeed);
            attributes.Add(cooldownReduction);

            attributes.Add(fishingPower);
            attributes.Add(gatheringPower);
        }

        void SetRawValue()
        {
            foreach(Attribute atr in attributes)
            {
                atr.rawValue = atr.Current;
            }

        }
        public void ShowAll()
        {
            foreach(Attribute atr in attributes)
            {
                Debug.Log(atr.ToString());
            }
        }

       
        void Update()
        {
            // Evaluated before the authority check because CmdShowHolyHeal runs on the server
            // copy, which may not have authority.
            _splendorTimer.Evaluate();

            if (!hasAuthority)
                return;

            syncClock.Evaluate();
            // Copies each listed attribute's Current into rawValue every frame.
            SetRawValue();
            SpiritDecayApply();
        }

        void SpiritDecayApply()
        {
            // The affix id is the string spiritdecay, taken from the variable's own name through
            // nameof.
            string spiritdecay = nameof(spiritdecay);
            if (RoomClusterManager.Instance != null && RoomClusterManager.Instance.currentCluster != null)
            {
                try
                {
                    // Indexes the cluster's affix table by the cluster's level. A missing entry or
                    // a null list throws, and the catch then treats it as no affix.
                    DungeonAffix affix = RoomClusterManager.Instance.currentCluster.affixes[RoomClusterManager.Instance.currentCluster.level].affixes.FirstOrDefault(a => a != null && a.id == spiritdecay);
                    if (affix != null && affix is DASpiritDecay)
                    {
                        DASpiritDecay spiritDecay = (DASpiritDecay)affix;
                        // Removed before being added again, so this per-frame call keeps at most
                        // one decay modifier instead of stacking them.
                        spirit.RemoveModifier(spiritdecay);

                        // Decay applies only in the listed locations. Elsewhere the affix can be
                        // active while the modifier stays removed.
                        if (Rooms.Passport.Instance.whereIam == "co1" 
                            || Rooms.Passport.Instance.whereIam == "co2"
                            || Rooms.Passport.Instance.whereIam == "co3"
                            || Rooms.Passport.Instance.whereIam == "co4"
                            || Rooms.Passport.Instance.whereIam == "co5"
                            || Rooms.Passport.Instance.whereIam == "w1"
                            || Rooms.Passport.Instance.whereIam == "w2"
                            || Rooms.Passport.Instance.whereIam == "w3"
                            || Rooms.Passport.Instance.whereIam == "di1"
                            || Rooms.Passport.Instance.whereIam == "di3"
                            || Rooms.Passport.Instance.whereIam == "dj1"
                            || Rooms.Passport.Instance.whereIam == "dj3"
                            )
                            spirit.AddModifier(new AttributeModifier(-spiritDecay.percentage, spiritdecay, AttributeType.Percentage));
                        // Returning skips the fallback removal below once the affix has been
                        // handled.
                        return;
                    }
                }
                catch (Exception)
                {
                    spirit.RemoveModifier(spiritdecay);
                    return;
                }
                
            }

            // Reached when there is no cluster or no matching affix, and makes sure no decay
            // modifier remains.
            spirit.RemoveModifier(spiritdecay);
        }

        void OnSyncTick()
        {
            SendData();
        }

        public void ProcessRegeneration()
        {
            if (!hasAuthority)
                return;

            Health healthModule = Health.Instance;
            // Adds only while below the maximum and when regeneration is at least 1. Mana.Add
            // clamps the result to its maximum.
            if ((healthModule.Current < healthModule.Max) && healthRegeneration.Current >= 1)
                healthModule.Add(healthRegeneration.Current);

            Mana manaModule = Mana.Instance;
            if ((manaModule.Current < manaModule.Max) && manaRegeneration.Current >= 1)
                manaModule.Add(manaRegeneration.Current);
        }

        public void SendData()
        {
            
            // Sends the authoritative copy's current armor values and weapon element to the
            // server.
            CmdSyncValues(armor.Current, magicArmor.Current, weaponElement);
        }

        [Command]
        public void CmdSyncValues(float armorCurrent, float mArmorCurrent, Elements weaponElement)
        {
            // On the server, the copy without authority stores the values. The call then relays
            // them to every client.
            if(!hasAuthority)
            {
                _armor = armorCurrent;
                _magicArmor = mArmorCurrent;
                this.weaponElement = weaponElement;
            }


            
            RpcSyncValues(armorCurrent, mArmorCurrent, weaponElement);
        }

        [ClientRpc]
        public void RpcSyncValues(float armorCurrent, float mArmorCurrent, Elements weaponElement)
        {
            // The owning client skips its own relay and keeps its local values.
            if (!hasAuthority)
            {

                _armor = armorCurrent;
                _magicArmor = mArmorCurrent;

                this.weaponElement = weaponElement;
            }
        }

        /// <summary>
        /// Applies this player's bonus first, truncating value to int, then the target's
        /// resistance, flooring the result. Elements.None skips both steps.
        /// </summary>
        public float GetElementalDamageMod(float value, Elements element, List<Resistance> targetResistanceTable)
        {
            if (element == Elements.None)
                return value;

            value = GetBonus((int)value, element);

            Resistance res = targetResistanceTable.FirstOrDefault(t => t.element == element);
            if (res != null)
                value = Mathf.FloorToInt(value - (value * (res.amount / 100)));

            return value;
        }

        /// <summary>
        /// Rolls each elemental damage range, and only positive rolls count. Unlike
        /// GetElementalDamageMod, each roll is reduced by the target's resistance first and then
        /// raised by this player's bonus before being summed.
        /// </summary>
        public int GetElementalDamageBonuses(List<Resistance> targetResistanceTable)
        {
            int total = 0;
            foreach(ElementalDamage damage in elementalDamages)
            {
                int value = damage.GetValue();

                if(value > 0)
                {
                    Resistance res = targetResistanceTable.FirstOrDefault(t => t.element == damage.element);
                    if (res != null)
                        value = Mathf.FloorToInt(value - (value * (res.amount / 100)));
                    
                    total += GetBonus(value, damage.element);

                }
                
            }

            return total;
        }

        /// <summary>
        /// Raises value by the matching bonus amount as a percentage and floors it. It relies on
        /// bonuses having an entry for the element, and LoadBonusOnList adds one for each listed
        /// element.
        /// </summary>
        public int GetBonus(int value, Elements element)
        {
            Resistance _b = bonuses.FirstOrDefault(b => b.element == element);
            return Mathf.FloorToInt(value + (value * (_b.amount / 100)));
        }

        [Command]
        public void CmdReviveAllNpcs()
        {
            // Any exception from the NPC manager is caught and ignored, so the command always
            // completes.
            try
            {
                NPCManager.Instance.ReviveNpcs();
            }
            catch (Exception)
            {
            }
           
        }

        PXTimer _splendorTimer = new PXTimer();
        [Command]
        public void CmdShowHolyHeal(Vector3 position)
        {
            // Shows at most one holy heal per half second; calls that arrive during the wait are
            // dropped.
            if(!_splendorTimer.Waiting)
            {
                _splendorTimer.ClearTimer();
                _splendorTimer.StartTimer(0.5f);
                CombatExchange.Instance.ShowHolyHeal(position);
            }
        }

        /// <summary>
        /// Protection lasts 1 second when isVerommus is set, otherwise 2. Cancelling the pending
        /// removal first means a new call restarts the timer instead of stacking.
        /// </summary>
        public void ProtectByHeavenShield(bool isVerommus = false)
        {
            protectedByHeavenShield = true;
            CancelInvoke("RemoveHeavenShieldProtection");
            Invoke("RemoveHeavenShieldProtection", isVerommus ? 1f : 2f);
        }

        void RemoveHeavenShieldProtection()
        {
            protectedByHeavenShield = false;
        }
    }

    /// <summary>
    /// Stores a min and max range for one element's extra damage. GetValue rolls between them
    /// through PXDice.Range, and GetElementalDamageBonuses sums the rolls.
    /// </summary>
    [System.Serializable]
    public class ElementalDamage
    {
        public Elements element;

        public int min;
        public int max;

        public ElementalDamage(Elements element)
        {
            this.element = element;
        }

        public void Set(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public void Remove()
        {
            min = 0;
            max = 0;
        }

        public int GetValue()
        {
            return PXDice.Range(min, max);
        }
    }
}
