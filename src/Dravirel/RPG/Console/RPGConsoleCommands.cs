/*
 * Registers developer console commands. Each is a static method tagged with ConsoleCommand that
 * passes its typed arguments to a game singleton, such as the invasion manager, inventory, wallet,
 * time counter or spawner. No command keeps state of its own, so each acts on whatever the
 * singleton instance holds when it is typed. Every command here uses AccessLevel.Everyone. Most
 * are one-line pass-throughs; only AddItem, Spawn and ShowXPTable make choices of their own.
 */
using System;
using DebuggingEssentials;
using DebuggingEssentials.Classes;
using com.ootii.Messages;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Invasion;
using Dravirel.Item;
using Dravirel.Relics;
using Dravirel.Rooms;
using Dravirel.Time;
using UnityEngine;
using Dravirel.Helpers;
using Dravirel.RPG.Console;


namespace Dravirel.RPG.Console
{
    /// <summary>
    /// Holds only static commands; none of them reads or writes any instance member of this
    /// MonoBehaviour.
    /// </summary>
    public class RPGConsoleCommands : MonoBehaviour
    {
        /// <summary>
        /// srain and prain form a pair: one starts the invasion manager's rain and the other ends
        /// it.
        /// </summary>
        [ConsoleCommand("srain", "", AccessLevel.Everyone)]
        public static void StartRain()
        {
            InvasionManager.Instance.StartRain();
        }
        
        [ConsoleCommand("prain", "", AccessLevel.Everyone)]
        public static void PauseRain()
        {
            InvasionManager.Instance.EndRain();
        }
        
        [ConsoleCommand("cleard", "", AccessLevel.Everyone)]
        public static void ResetDamage()
        {
            NumberPerSecond.Instance.ClearTotalDamage();
        }

        [ConsoleCommand("reset-talents", "", AccessLevel.Everyone)]
        public static void ResetTalents()
        {
            Talents.TalentManager.Instance.ResetPoints();
        }
        
        
        /// <summary>
        /// Opens the portal at the player's current Stats position and passes the location that
        /// Passport reports in whereIam.
        /// </summary>
        [ConsoleCommand("OpenPortal", "Abre um portal muito bolado", AccessLevel.Everyone)]
        public static void OpenPortal()
        {
            NetworkPortal.Instance.OpenPortal(Stats.Instance.transform.position, Passport.Instance.whereIam);
        }
        
        /// <summary>
        /// The amount reaches RemoveHP with DamageType.None and false as the last flag, without any
        /// range check here.
        /// </summary>
        [ConsoleCommand("RemoveHP", "RemoveHP", AccessLevel.Everyone)]
        public static void RemoveHp(int amount)
        {
            Health.Instance.RemoveHP(amount, DamageType.None, false);
        }
        [ConsoleCommand("RemoveMana", "RemoveMana", AccessLevel.Everyone)]
        public static void RemoveMana(int amount)
        {
            Mana.Instance.Remove(amount);
        }
        /// <summary>
        /// The command text gives 10000 per gold and 100 per silver. On that scale, AddMoney 10250
        /// would be 1 gold, 2 silver and 50 units left over.
        /// </summary>
        [ConsoleCommand("AddMoney", "Add a amount of money (Gold = 10000),(Silver = 100)", AccessLevel.Everyone)]
        public static void AddMoney(int amount)
        {
            Wallet.Instance.AddMoney(amount);
        }
        
        [ConsoleCommand("AddMana", "Add mana", AccessLevel.Everyone)]
        public static void AddMana(int amount)
        {
            Mana.Instance.Add(amount);
        }
        
        [ConsoleCommand("ShowLevelInfo", "Show Level Info", AccessLevel.Everyone)]
        public static void ShowLevelInfo()
        {
            // Writes the current level to the Unity log and changes nothing.
            UnityEngine.Debug.Log(Level.Instance.current);
        }
        
        [ConsoleCommand("AddXP", "Add XP to Player Level", AccessLevel.Everyone)]
        public static void AddXP(int amount)
        {
            Level.Instance.AddXP(amount);
        }
        [ConsoleCommand("ConsumeWood", "Consume Wood", AccessLevel.Everyone)]
        public static void ConsumeWood()
        {
            // The stack only carries the item and the amount of 20. It is never stored anywhere;
            // Consume receives just its item and amount.
            var stack = new ItemStack();
            stack.amount = 20;
            stack.instance = new ItemInstance(GlobalItemManager.Get("wood"));
            PlayerInventory.Instance.Consume(stack.instance.item, stack.amount);
        }
        [ConsoleCommand("DropWood", "Drop Wood", AccessLevel.Everyone)]
        public static void DropWood()
        {
            // Builds the same 20-wood stack as ConsumeWood, but hands the whole stack to
            // LootFinder, which creates a loot bag for it under a literal key.
            var stack = new ItemStack();
            stack.amount = 20;
            stack.instance = new ItemInstance(GlobalItemManager.Get("wood"));
            LootFinder.Instance.CreateLootBagFor("asdasdasd", stack);
        }
        [ConsoleCommand("AddItem", "Add a item", AccessLevel.Everyone)]
        public static void AddItem(string id, int amount = 1, Rarity rarity = Rarity.Common, int power = 0)
        {
            // Adds one unit per loop pass, so each copy is added separately with amount 1.
            for (var i = 0; i < amount; i++)
            {
                // A random rarity is rolled per copy only when the requested rarity is the default
                // Common and the database item is not stackable. So "AddItem sword 3" rolls three
                // separate rarities, "AddItem sword 3 Rare" gives three Rare, and a stackable item
                // stays Common.
                PlayerInventory.Instance.AddItemByID
                (id, 1, (rarity==Rarity.Common&&!PlayerInventory.Instance.GetItemInDatabase(id).stackable) ? LootHandler.GetRarity() : rarity, power );
            }
        }
        [ConsoleCommand("SetNight", "Set Night", AccessLevel.Everyone)]
        public static void SetNight()
        {
            // Writes the networked time value directly. SetDay and SetPreDay do the same with
            // their own fixed values.
            TimeCounter.Instance.NetworkTimeInFloat = 17.9f;
        }
        [ConsoleCommand("SetDay", "Set Day", AccessLevel.Everyone)]
        public static void SetDay()
        {
            TimeCounter.Instance.NetworkTimeInFloat = 5.5f;
        }
        [ConsoleCommand("SetPreDay", "Set Hour to 3:30", AccessLevel.Everyone)]
        public static void SetPreDay()
        {
            TimeCounter.Instance.NetworkTimeInFloat = 4.5f;
        }
        [ConsoleCommand("AddPerk", "Add a perk by id", AccessLevel.Everyone)]
        public static void AddPerk(string id)
        {
            // AddPerk goes through the Relics singleton, whose class shares its name with its
            // namespace, hence Relics.Relics.
            Relics.Relics.Instance.AddPerk(id);
        }

        [ConsoleCommand("AddProcLoad", "Add ProcLoad", AccessLevel.Everyone)]
        public static void ProcLoad()
        {
            // Sends a ProcTrigger message through the ootii MessageDispatcher with 0 as its data,
            // for any listeners registered under that name.
            MessageDispatcher.SendMessage("ProcTrigger", 0);
        }

        [ConsoleCommand("FortifyHP", "Fortify HP", AccessLevel.Everyone)]
        public static void FortifyHP(float value, float timing)
        {
            // The value is treated as a percentage of Health for timing. The trailing true is a
            // flag that WeakHP's Weak call does not take.
            PlayerStatsStatus.Instance.Fortify(PlayerStat.Health, value, timing, AttributeType.Percentage, true);
        }
        
        [ConsoleCommand("WeakHP", "Weak HP", AccessLevel.Everyone)]
        public static void WeakHP(float value, float timing)
        {
            PlayerStatsStatus.Instance.Weak(PlayerStat.Health, value, timing, AttributeType.Percentage);
        }

        [ConsoleCommand("AddShell", "Add shell", AccessLevel.Everyone)]
        public static void Shell(float value, float timing)
        {
            // Calls AddShell directly, whereas ProcCreator's shield proc goes through CmdAddShell.
            Health.Instance.AddShell(value, timing);
        }

        [ConsoleCommand("AddCold", "Add cold", AccessLevel.Everyone)]
        public static void Cold(float timing)
        {
            // Cold and Stun take only a duration, while Slow and Swift also take a percentage
            // value.
            Dravirel.RPG.Swift.Instance.AddCold(timing);
        }
        
        [ConsoleCommand("AddStun", "Add stun", AccessLevel.Everyone)]
        public static void Stun(float timing)
        {
            Dravirel.RPG.Swift.Instance.AddStun(timing);
        }
        [ConsoleCommand("AddSlow", "Add slow", AccessLevel.Everyone)]
        public static void Slow(float value, float timing)
        {
            Dravirel.RPG.Swift.Instance.AddSlow(value, timing, AttributeType.Percentage);
        }

        [ConsoleCommand("AddSwift", "Add move speed", AccessLevel.Everyone)]
        public static void Swift(float value, float timing)
        {
            Dravirel.RPG.Swift.Instance.AddSwift(value, timing, AttributeType.Percentage);
        }

        [ConsoleCommand("AddBurning", "Add burning to the character", AccessLevel.Everyone)]
        public static void Burning(float damage, float timing)
        {
            // Burning, poison and the HOT command all forward a per-effect amount and a duration
            // to PlayerDHMOT.
            PlayerDHMOT.Instance.AddBurning(damage, timing);
        }
        
        [ConsoleCommand("AddPoison", "Add poison to the character", AccessLevel.Everyone)]
        public static void Poison(float damage, float timing)
        {
            PlayerDHMOT.Instance.AddPoison(damage, timing);
        }

        [ConsoleCommand("AddHOT", "Add HOT to the character", AccessLevel.Everyone)]
        public static void Restoration(float value, float timing)
        {
            PlayerDHMOT.Instance.AddRestoration(value, timing);
        }

        [ConsoleCommand("Spawn", "Spawn a mob (Name, Amount, Level, Distance)", AccessLevel.Everyone)]
        public static void Spawn(string name, int amount, int level = 0, int distance = 0)
        {
            // Only a positive distance picks a position here; zero or negative distance falls
            // through to the spawner's own overload. With the hero at (10, 2) and distance 5, mobs
            // spawn at (15, 5).
            if (distance>0)
            {
                var pos = Hero.Instance.transform.position;
                pos.x += distance;
                pos.y += 3;
                GodSpawner.Instance.Spawn(name, amount, pos, level);
            }
            else
            {
                GodSpawner.Instance.Spawn(name, amount, level);
            }
        }

        [ConsoleCommand("StartTimer", "Start the time counter", AccessLevel.Everyone)]
        public static void StartTime()
        {
            // StartTimer and StopTimer only start and stop the ticker; they leave the stored time
            // alone.
            TimeCounter.Instance.StartTicker();
        }
        [ConsoleCommand("StopTimer", "Stop the time counter", AccessLevel.Everyone)]
        public static void StopTime()
        {
            TimeCounter.Instance.StopTicker();
        }
        
        [ConsoleCommand("SetDayDuration", "Set day duration in realtime (minutes)", AccessLevel.Everyone)]
        public static void SetDayDuration(float minutesInADay)
        {
            TimeCounter.Instance.SetDayDuration(minutesInADay);
        }

        [ConsoleCommand("ShowStats", "Show all character stats", AccessLevel.Everyone)]
        public static void ShowStats()
        {
            Stats.Instance.ShowAll();
        }

        [ConsoleCommand("ShowXPTable", "Show XP for each level", AccessLevel.Everyone)]
        public static void ShowXPTable(int level = -1)
        {
            // A level of 0 or more prints that single level, so level 0 is allowed. The default -1
            // prints the whole table.
            if (level>=0)
            {
                // CeilToInt rounds the curve value up, so a curve value of 120.2 prints as 121 XP.
                Debug.Log($"LVL: {level}: {Mathf.CeilToInt(LevelManager.Instance.xpCurve.Evaluate(level))} XP");
            }
            else
            {
                // i runs from 0 to maxLevel - 1 and evaluates i + 1, so with maxLevel 3 the lines
                // cover levels 1, 2 and 3.
                for (var i = 0; i < LevelManager.Instance.maxLevel; i++)
                {
                    Debug.Log($"LVL: {i+1}: {Mathf.CeilToInt(LevelManager.Instance.xpCurve.Evaluate(i+1))} XP");
                }
            }
        }
    }
}
