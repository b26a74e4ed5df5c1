/*
 * On the client that owns the player object, this restores the saved character into the live game
 * systems. Start schedules each loader with Invoke at a staggered delay. Each loader reads
 * NoyahSave.Instance.currentCharacter and writes the values into a singleton such as Level,
 * PlayerInventory, Wallet or Relics. LoadItem is the shared helper that turns one saved ItemState
 * into a filled ItemStack. Separately, trigger callbacks track a nearby caged NPC, and pressing E
 * asks the server, through a Command, to despawn that cage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using MoreMountains.InventoryEngine;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.MONGeneral;
using Dravirel.NPC;
using Dravirel.Perks;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.UI.Controllers;
using QFSW.QC;
using UnityEngine;
using Mirror;
using UnityEngine.UI;
using Cinemachine;
using DamageNumbersPro;
using MoreMountains.Feedbacks;
using com.ootii.Messages;
using Dravirel.Relics;
using UniRx;

namespace Dravirel.MONNetwork
{
    using LevelManager = MoreMountains.CorgiEngine.LevelManager;
    public class MONPlayerLoad : NetworkBehaviour
    {
        /// <summary>
        /// Assigned only by the copy that has authority, in Start, so it points at the local
        /// player's loader.
        /// </summary>
        public static MONPlayerLoad Instance;
        
        
        
        /// <summary>
        /// Set by OnTriggerEnter2D and cleared on exit or when FreeNpc runs; Update needs it
        /// together with a non-despawned npc.
        /// </summary>
        public bool hasNpcDetected;


        public NPCS.NPCCage npc;

        public bool tutorialCompleted;

        /// <summary>
        /// Becomes true at the start of LoadMisc, before any of the misc data is actually read.
        /// </summary>
        public bool questLoaded = false;
        
        void Start()
        {
            // Copies of this player on other clients skip the whole load sequence.
            if(base.hasAuthority)
            {
                Instance = this;
                // The delays fix the order: TravelCity at 1s, RPG data at 1.25s, inventory 1.5s,
                // storage 2s, money 2.4s, relics 3s, misc 3.5s. Methods are named by string, so
                // renaming a loader without updating its string stops it from being called.
                Invoke("LoadRPGData", 1.25f);
                Invoke("LoadInventory", 1.5f);
                Invoke("LoadStorage", 2f);
                Invoke("LoadMoney", 2.4f);
                Invoke("LoadRelic", 3);
                Invoke("LoadMisc", 3.5f);
                Invoke("TravelCity", 1f);
                MessageDispatcher.SendMessage(gameObject, "RawFadeIn", "LoadFade", 0f);
                MON.playerTransform = transform;
                MMSingleton<LevelManager>.Instance.StartGame(gameObject);
            }
        }

        public void StartDungeon(string id, int level)
        {
            // Client-side entry point that forwards the dungeon id and level to the server command
            // below.
            CmdInitDungeon(id, level);
        }
        
        /// <summary>
        /// Runs on the server, where RoomClusterManager starts the dungeon.
        /// </summary>
        [Command]
        public void CmdInitDungeon(string id, int level)
        {
            RoomClusterManager.CommandStartDungeon(id, level);
        }

        /// <summary>
        /// Each step has its own try/catch so that a failure in achievements or stash still lets
        /// the LoadComplete message go out.
        /// </summary>
        void LoadMisc()
        {
            if (NoyahSave.Instance != null)
            {  

                questLoaded = true;
                NoyahSave.Instance.LoadMisc();

                try
                {
                    // ES3 returns the supplied new AchievementMetadata when the "ameta" key has
                    // not been saved yet.
                    NoyahSave.Instance.achievementStats = ES3.Load<AchievementMetadata>("ameta", new AchievementMetadata());
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                try
                {
                    LoadStash();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                
                try
                {
                    MessageDispatcher.SendMessage("LoadComplete", 5f);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        /// <summary>
        /// Equipment slots pass equippable true, so each restored piece is also equipped; bag items
        /// are only placed in their slots.
        /// </summary>
        void LoadInventory()
        { 
            if (NoyahSave.Instance != null && PlayerInventory.Instance != null)
            {
                var inv = PlayerInventory.Instance;

                CharacterState character = NoyahSave.Instance.currentCharacter;

                if (character != null)
                {
                    LoadItem(character.weapon, inv.weapon, true);
                    LoadItem(character.armor, inv.armor, true);
                    LoadItem(character.helmet, inv.helmet, true);
                    LoadItem(character.pickaxe, inv.pickaxe, true);
                    LoadItem(character.fishingRod, inv.fishingRod, true);
                    LoadItem(character.trinket, inv.trinket, true);

                    // Iterates over the live slot count and pairs slots with saved entries by
                    // index. With 5 accessory slots and 3 saved entries, slots 0–2 are filled and
                    // slots 3–4 are left as they are; extra saved entries are ignored.
                    for (int i = 0; i < inv.accessories.Count; i++)
                    {
                        int savedAccessoryCount = character.accessories.Count;
                        if (i < savedAccessoryCount && savedAccessoryCount > 0)
                            LoadItem(character.accessories[i], inv.accessories[i], true);
                    }

                    // Same index pairing for the general inventory; a save longer than the bag
                    // loses its tail entries.
                    for (int i = 0; i < inv.items.Count; i++)
                    {
                        int savedInventoryCount = character.inventory.Count;

                        if (i < savedInventoryCount && savedInventoryCount > 0)
                            LoadItem(character.inventory[i], inv.items[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the storage tier first, then fills each tier's stacks from the matching saved
        /// list, pairing both tier and stack by index.
        /// </summary>
        void LoadStorage()
        {
            if (NoyahSave.Instance != null && UIController_Storage.Instance != null)
            {
                var storage = UIController_Storage.Instance;
                CharacterState character = NoyahSave.Instance.currentCharacter;
                
                if (character != null)
                {
                    storage.tier = character.storageTier;

                    if (character.storage != null)
                    {
                        for (int i = 0; i < storage.storageTier.Count; i++)
                        {
                            StorageTier storageTier = storage.storageTier[i];
                            if (i < character.storage.Count && character.storage.Count > 0)
                            {
                                List<ItemState> saveData = character.storage[i];
                                for (int j = 0; j < storageTier.storageStacks.Count; j++)
                                {
                                    // A null saved list for a tier, or a null stack slot, is
                                    // skipped instead of throwing.
                                    if (saveData != null && j < saveData.Count && saveData.Count > 0 &&
                                        storageTier.storageStacks[j] != null)
                                        LoadItem(saveData[j], storageTier.storageStacks[j].item);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Stash contents come from their own ES3 "stash" key, not from currentCharacter; the
        /// layout mirrors LoadStorage.
        /// </summary>
        void LoadStash()
        {
            if (NoyahSave.Instance != null && UIController_Stash.Instance != null)
            {
                var stash = UIController_Stash.Instance;
                StashState stashState = ES3.Load<StashState>("stash", new StashState());

                if (stashState != null)
                {
                    // Keeps the tier within 1–20, so a saved 0 becomes 1 and a saved 25 becomes
                    // 20.
                    stash.tier = Mathf.Clamp(stashState.stashTier, 1, 20);
                    
                    if (stashState.stash != null)
                    {
                        for (int i = 0; i < stash.stashTier.Count; i++)
                        {
                            StashTier stashTier = stash.stashTier[i];
                            if (i < stashState.stash.Count && stashState.stash.Count > 0)
                            {
                                List<ItemState> saveData = stashState.stash[i];
                                for (int j = 0; j < stashTier.stashStacks.Count; j++)
                                {
                                    if (saveData != null && j < saveData.Count && saveData.Count > 0 &&
                                        stashTier.stashStacks[j] != null)
                                        LoadItem(saveData[j], stashTier.stashStacks[j].item);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Passes the saved amount to AddMoney rather than assigning a balance directly.
        /// </summary>
        void LoadMoney()
        {
            if (NoyahSave.Instance != null && Wallet.Instance != null && NoyahSave.Instance.currentCharacter != null)
            {
                Wallet.Instance.AddMoney(NoyahSave.Instance.currentCharacter.money);
                
            }
        }

        #region RPG

        /// <summary>
        /// Restores level and XP, perk points, talents and perks, in that order.
        /// </summary>
        void LoadRPGData()
        {
            if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null)
            {
                var character = NoyahSave.Instance.currentCharacter;

                //Level
                if (Level.Instance != null)
                {
                    Level.Instance.current = character.currentLevel;
                    Level.Instance.currentXp = character.currentXp;
                }

                //Perks
                if (PerkDatabase.Instance != null)
                {
                    PerkDatabase.Instance.currentPoints = character.currentPerkPoints;
                }

                // Talents
                if (character.talentVersion != TalentManager.talentVersion)
                {
                    if (TalentManager.Instance != null)
                    {
                        TalentManager.Instance.ResetPoints();
                        character.talents?.Clear();
                    }
                }
                else
                {
                    // Talent points
                    if (TalentManager.Instance != null)
                    {
                        TalentManager.Instance.currentPoints = character.currentTalentPoints;
                    }

                    // Talent levels
                    if (TalentManager.Instance != null &&
                        TalentManager.Instance.tree != null &&
                        character.talents != null)
                    {
                        foreach (var talent in TalentManager.Instance.tree.talents)
                        {
                            if (talent != null)
                            {
                                // Saved talents are matched by id. Talents with no saved entry
                                // keep their current level, and saved ids missing from the tree
                                // are ignored.
                                var saved = character.talents.FirstOrDefault(s => s != null && s.id == talent.id);
                                if (saved != null)
                                    talent.currentLevel = saved.level;
                            }
                        }
                    }
                }

                //Relics / Perks with upgrades
                try
                {
                    int missingPerkCount = 0;
                    if (Relics.Relics.Instance != null && character.perks != null)
                    {
                        foreach (PerkState perk in character.perks)
                        {
                            // A perk saved under the current version is re-added once per unit of
                            // amount. Perks from an older version are only counted, not applied.
                            if (perk.resetVersion == PerkState.CURRENT_VERSION)
                            {
                                for (int i = 0; i < perk.amount; i++)
                                {
                                    Relics.Relics.Instance.AddPerk(perk.id);
                                }
                            }
                            else
                            {
                                missingPerkCount += perk.amount;
                            }
                        }
                    }
                    
                    // If any outdated perk was found, perk points are set to the character level,
                    // overwriting the saved value restored above. For example, a level 12
                    // character gets 12 points.
                    if (missingPerkCount > 0)
                    {
                        PerkDatabase.Instance.currentPoints = Level.Instance.current;
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("Erro ao carregar perks: " + e);
                    // The error is logged and then rethrown, so unlike LoadRelic, a failure here
                    // escapes the invoked call.
                    throw;
                }
            }
        }

        /// <summary>
        /// Each saved relic is added once per unit of amount; any exception is logged and the
        /// remaining relics are abandoned.
        /// </summary>
        void LoadRelic()
        {
            if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null)
            {
                var character = NoyahSave.Instance.currentCharacter;
                
                try
                {
                    if (Relics.Relics.Instance != null && character.relics != null)
                    {
                        foreach (RelicState relic in character.relics)
                        {
                            for (int i = 0; i < relic.amount; i++)
                            {
                                Relics.Relics.Instance.AddRelic(relic.id); 
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Erro ao carregar reliquias: " + e);
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Null or empty states are skipped. Otherwise the stack is filled with id, amount, power,
        /// affixes and rarity, and the mythic flag is copied. If no item resolves, the amount is
        /// set to 0 so the slot reads as empty; a resolved equippable item is equipped. Errors are
        /// logged per item.
        /// </summary>
        void LoadItem(ItemState state, ItemStack stack, bool equippable = false)
        {
            if (state != null && stack != null)
            {
                try
                {
                    if (!state.IsEmpty)
                    {
                        stack.Put(state.id, state.amount, state.power, state.prefixId, state.suffixId, state.rarity);

                        stack.instance.mythic = state.mythic;
                        if (stack.instance.item == null) stack.amount = 0;
                        else if (equippable)
                        {
                            PlayerInventory.Instance.Equip(stack);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("Erro ao dar loading em item ARMA: " + e);
                }
            }
        }

        /// <summary>
        /// Routes a character that has not finished the tutorial to "tutorial" and everyone else to
        /// "city", recording the outcome in tutorialCompleted. A missing save or character falls
        /// through to the city branch.
        /// </summary>
        void TravelCity()
        {
            if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null &&
                !NoyahSave.Instance.currentCharacter.tutorialCompleted)
            {
                MON.playerPassport.RequestTravel("tutorial");
                // Fades out the loading overlay that Start faded in, after the travel request.
                MessageDispatcher.SendMessage(this.gameObject, "RawFadeOut", "LoadFade", 1f);
                tutorialCompleted = false;
                return;
            }
            
            tutorialCompleted = true;
            MON.playerPassport.RequestTravel("city");
            MessageDispatcher.SendMessage(this.gameObject, "RawFadeOut", "LoadFade", 1f);
        }
        
        private void Update()
        {
            // Acts only while a cage is in range and not yet despawned on this client.
            if(Input.GetKeyDown(KeyCode.E) && hasNpcDetected && npc.despawned == false)
            {
                FreeNpc();
            }
        }

        void FreeNpc()
        {
            // Clearing the flag first means a repeated key press does not send a second command.
            hasNpcDetected = false;
            CmdFreeNpc(npc.id);
            
        }

        [Command]
        public void CmdFreeNpc(string id)
        {
            // The server looks the cage up by id and skips cages already despawned, so duplicate
            // requests change nothing.
            var cage = FindObjectsOfType<NPCS.NPCCage>().FirstOrDefault(c => c.id == id && !c.despawned);
            if (cage != null) cage.Despawn();
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            

            if (other.CompareTag("TrappedNPC"))
            {
                // Remembers the entered cage for FreeNpc and shows the interaction balloon.
                npc = other.gameObject.GetComponent<NPCS.NPCCage>();
                hasNpcDetected = true;
                MessageDispatcher.SendMessage(this.gameObject, "ShowBallon", "NPC", 0f);
            }
            
        }

        private void OnTriggerExit2D(Collider2D other)
        {
           

            if (other.CompareTag("TrappedNPC"))
            {
                // Clears the flag and hides the balloon; npc still holds the cage that was left,
                // but Update ignores it while the flag is false.
                npc = other.gameObject.GetComponent<NPCS.NPCCage>();
                hasNpcDetected = false;
                MessageDispatcher.SendMessage(this.gameObject, "HideBallon", "NPC", 0f);
            }
        }
    }
}
