/*
 * Fills the save's state objects from the game's singletons, through partial methods that the rest
 * of NoyahSave declares and calls. Each block first checks its singleton's Instance and skips when
 * it is null, so those fields keep whatever the state object already held. Lists are replaced
 * whole with new lists built by LINQ, never merged. State turns every item stack, even a null one,
 * into an ItemState, so saved lists keep one entry per slot.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Invasion;
using Dravirel.MONNetwork;
using Dravirel.NPCS;
using Dravirel.Perks;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Dravirel.Rooms.Dungeons;
using Dravirel.Time;
using Dravirel.UI.Controllers;
using Dravirel.UI.Navigation;
using UnityEngine;

/// <summary>
/// What a save reads from the live game: the reverse of MONPlayerLoad and of the world loading in
/// MONNetworkManager. A part of the game that is not there leaves its saved values as they were.
/// </summary>
public partial class NoyahSave
{
    /// <summary>
    /// Writes into the CharacterState it is given rather than returning a new one.
    /// </summary>
    partial void CaptureCharacter(CharacterState character)
    {
        PlayerInventory inventory = PlayerInventory.Instance;
        if (inventory != null)
        {
            character.weapon = State(inventory.weapon);
            character.armor = State(inventory.armor);
            character.helmet = State(inventory.helmet);
            character.fishingRod = State(inventory.fishingRod);
            character.pickaxe = State(inventory.pickaxe);
            character.trinket = State(inventory.trinket);
            // Select(State) keeps empty slots as empty-id entries, so index N of the saved list is
            // slot N of the inventory.
            character.accessories = inventory.accessories.Select(State).ToList();
            character.inventory = inventory.items.Select(State).ToList();
        }

        UIController_Storage storage = UIController_Storage.Instance;
        if (storage != null)
        {
            character.storageTier = storage.tier;
            // Nested by tier, then by stack: a null stack and a stack holding no item both become
            // an empty-id entry, which keeps each tier's positions.
            character.storage = storage.storageTier
                .Select(tier => tier.storageStacks.Select(stack => State(stack != null ? stack.item : null)).ToList())
                .ToList();
        }

        if (Wallet.Instance != null)
            character.money = Wallet.Instance.money;

        if (Level.Instance != null)
        {
            character.currentLevel = Level.Instance.current;
            character.currentXp = Level.Instance.currentXp;
        }

        if (PerkDatabase.Instance != null)
            character.currentPerkPoints = PerkDatabase.Instance.currentPoints;

        TalentManager talents = TalentManager.Instance;
        if (talents != null)
        {
            character.currentTalentPoints = talents.currentPoints;
            // talentVersion is read from the TalentManager type itself, not from the instance.
            character.talentVersion = TalentManager.talentVersion;
            // With no tree, the saved talents stay as they were. Null talents are left out, so
            // this list can be shorter than the tree.
            if (talents.tree != null)
                character.talents = talents.tree.talents
                    .Where(t => t != null)
                    .Select(t => new TalentState { id = t.id, level = t.currentLevel })
                    .ToList();
        }

        Dravirel.Relics.Relics relics = Dravirel.Relics.Relics.Instance;
        if (relics != null)
        {
            character.relics = relics.relics.Select(r => r.ToRelicState()).ToList();
            // Every perk is stamped with PerkState.CURRENT_VERSION as its reset version, whatever
            // version it had before.
            character.perks = relics.perks
                .Where(p => p != null)
                .Select(p => new PerkState { id = p.id, amount = p.amount, resetVersion = PerkState.CURRENT_VERSION })
                .ToList();
        }

        if (MONPlayerLoad.Instance != null)
            character.tutorialCompleted = MONPlayerLoad.Instance.tutorialCompleted;
    }

    partial void CaptureWorld(WorldState world)
    {
        if (DayCounter.Instance != null)
            world.day = DayCounter.Instance.daysPassed;

        if (TimeCounter.Instance != null)
        {
            // Kept as MONNetworkManager.LoadTimeInfo reads it back: hour + minute / 100.
            float time = TimeCounter.Instance.TimeInFloat;
            // Example: a time of 7.45 gives hour 7, and (7.45 - 7) * 100 comes to about 44.9999 in
            // float, which RoundToInt makes 45 where flooring would give 44.
            world.hour = Mathf.FloorToInt(time);
            world.minute = Mathf.RoundToInt((time - world.hour) * 100f);
        }

        if (CorruptionManager.Instance != null)
            world.corruption = CorruptionManager.Instance.currentCorruption;

        if (InvasionManager.Instance != null)
            world.invasionInProgress = InvasionManager.Instance.invasionInProgress;

        RoomClusterManager clusters = RoomClusterManager.Instance;
        if (clusters != null)
        {
            world.witchDungeonKey = clusters.witchDungeonKey;
            world.jungleDungeonKey = clusters.jungleDungeonKey;
            world.iceDungeonKey = clusters.iceDungeonKey;
            world.oceanDungeonKey = clusters.oceanDungeonKey;
            world.hellDungeonKey = clusters.hellDungeonKey;
            world.veromusDungeonKey = clusters.veromusDungeonKey;
        }

        // Null NPCs are dropped before each one is turned into its saved state.
        if (NPCManager.Instance != null)
            world.npcStates = NPCManager.Instance.npcs.Where(n => n != null).Select(n => n.ToNpcState()).ToList();
    }

    /// <summary>
    /// Appends at most one entry, and only when the stash window exists; it never clears the list
    /// it is handed.
    /// </summary>
    partial void CaptureStash(List<StashState> into)
    {
        UIController_Stash stash = UIController_Stash.Instance;
        if (stash == null)
            return;

        into.Add(new StashState
        {
            stashTier = stash.tier,
            stash = stash.stashTier
                .Select(tier => tier.stashStacks.Select(stack => State(stack != null ? stack.item : null)).ToList())
                .ToList(),
        });
    }

    partial void OpenCredits()
    {
        // Without a menus controller, the call does nothing.
        if (GameMenusController.Instance != null)
            GameMenusController.Instance.Enable("credits");
    }

    private static ItemState State(ItemStack stack)
    {
        // A null stack becomes an ItemState with an empty id, so callers never put null into a
        // saved list.
        return stack != null ? stack.ToItemState() : new ItemState { id = "" };
    }
}
