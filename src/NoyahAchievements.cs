/*
 * Mirrors achievement progress from the save into Steam stats and achievements. After a
 * "LoadComplete" message, Init seeds the local stats dictionary from NoyahSave and starts three
 * coroutines. One pushes stats and saves on the _batchTime timer, one pumps Steam callbacks every
 * two seconds, and one polls game state every thirty seconds for threshold achievements.
 * IncrementProgressStat changes the shared dictionary and SetStatistics copies it to Steam. Only
 * BatchSendSteamData commits the values with StoreStats, and SetAchievement and SetStatistics
 * force that send and restart the timer.
 */
using Dravirel;
using Photon.Pun;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dravirel.Framework;
using Dravirel.UI;
using UnityEngine.Rendering;
using com.ootii.Messages;
using UnityEngine.SceneManagement;
using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.Economy;
using System.Linq;
using Steamworks;

public class NoyahAchievements : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run.
    /// </summary>
    public static NoyahAchievements Instance;
    public Saver saver;

    /// <summary>
    /// BatchSendSteamData restarts _timer with this interval, so the periodic push and save in
    /// Batch happen at most once per interval.
    /// </summary>
    private float _batchTime = 180f;
    /// <summary>
    /// Local mirror of the fifteen stat values keyed by the names added in LoadStatistics; the
    /// other methods read or write only these keys.
    /// </summary>
    public Dictionary<string, int> stats = new Dictionary<string, int>();
    private Dravirel.Helpers.PXTimer _timer = new Dravirel.Helpers.PXTimer();
    void Start()
    {
        Instance = this;
        // Starting the timer here makes the first periodic push wait a full interval.
        _timer.StartTimer(_batchTime, true);
        // Init runs only when a "LoadComplete" message arrives, so the save is not read before
        // loading ends.
        MessageDispatcher.AddListener("LoadComplete",Init);
        
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("LoadComplete", Init);
    }
    void Init(IMessage msg) {
        // Without a save the stats stay empty and Steam is not touched, but the coroutines below
        // still start.
        if (NoyahSave.Instance != null) 
        {

            LoadStatistics();
            if (SteamManager.Initialized)
            {
                //Load stats from server
                SteamUserStats.RequestCurrentStats();
                // Invoke by name needs a parameterless method, hence the UpdateStatistics wrapper;
                // five seconds later the saved counts overwrite whatever Steam reported and are
                // sent.
                Invoke("UpdateStatistics", 5f);
            }
        }
        StartCoroutine(Batch());
        StartCoroutine(CallBacks());
        StartCoroutine(ObservableAchievements());
    }

    /// <summary>
    /// These flags stop ObservableAchievements from granting the same achievement again; they are
    /// not saved, so each session checks afresh.
    /// </summary>
    bool reached60 = false;
    bool rich = false;
    bool petPal = false;
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this must run at most once per instance; most
    /// entries are collection counts, while ore, wood and village are copied as plain numbers.
    /// </summary>
    void LoadStatistics() 
    {
        //Load stats from save
        stats.Add("bestiary", NoyahSave.Instance.achievementStats.bestiary.Count);
        stats.Add("blueprint", NoyahSave.Instance.achievementStats.blueprints.Count);
        stats.Add("food", NoyahSave.Instance.achievementStats.foods.Count);
        stats.Add("drink", NoyahSave.Instance.achievementStats.drinks.Count);
        stats.Add("potions", NoyahSave.Instance.achievementStats.potions.Count);
        stats.Add("fishes", NoyahSave.Instance.achievementStats.fishes.Count);
        stats.Add("tier10", NoyahSave.Instance.achievementStats.tier10.Count);
        stats.Add("ore", NoyahSave.Instance.achievementStats.ore);
        stats.Add("wood", NoyahSave.Instance.achievementStats.wood);
        stats.Add("village", NoyahSave.Instance.achievementStats.village);
        stats.Add("enchant", NoyahSave.Instance.achievementStats.enchant.Count);
        stats.Add("nboss", NoyahSave.Instance.achievementStats.nboss.Count);
        stats.Add("hboss", NoyahSave.Instance.achievementStats.hboss.Count);
        stats.Add("thief", NoyahSave.Instance.achievementStats.thief.Count);
        stats.Add("faction", NoyahSave.Instance.achievementStats.faction.Count);
    }
    void UpdateStatistics() {
        SetStatistics();
    }
    /// <summary>
    /// The flag stops recursion, because BatchSendSteamData calls back in with false, so values are
    /// set once and then stored.
    /// </summary>
    void SetStatistics(bool callBatch = true) {
        SteamUserStats.SetStat("bestiary", stats["bestiary"]);
        SteamUserStats.SetStat("blueprint", stats["blueprint"]);
        SteamUserStats.SetStat("food", stats["food"]);
        SteamUserStats.SetStat("drink", stats["drink"]);
        SteamUserStats.SetStat("potions", stats["potions"]);
        SteamUserStats.SetStat("fishes", stats["fishes"]);
        SteamUserStats.SetStat("tier10", stats["tier10"]);
        SteamUserStats.SetStat("ore", stats["ore"]);
        SteamUserStats.SetStat("wood", stats["wood"]);
        SteamUserStats.SetStat("village", stats["village"]);
        SteamUserStats.SetStat("enchant", stats["enchant"]);
        SteamUserStats.SetStat("nboss", stats["nboss"]);
        SteamUserStats.SetStat("hboss", stats["hboss"]);
        SteamUserStats.SetStat("thief", stats["thief"]);
        SteamUserStats.SetStat("faction", stats["faction"]);
        if (callBatch) {
            BatchSendSteamData(true);
        }
    }
    /// <summary>
    /// id must already be a key from LoadStatistics or the indexer throws KeyNotFoundException; for
    /// example stats["ore"] at 40 with value 5 becomes 45 and 45 is returned.
    /// </summary>
    int IncrementStatistic(string id, int value) {
        int current = stats[id];
        stats[id] = current + value;
        return stats[id];
    }

    IEnumerator Batch() {
        while (true) {
            yield return null;
            // When the timer has run out and Steam is initialized, the push restarts the timer and
            // the save follows once per interval; without Steam this loop neither sends nor saves.
            if (!_timer.Waiting) {
                if (SteamManager.Initialized) {
                    //Batch send data
                    BatchSendSteamData(false);
                    try
                    {
                        // Save failures are logged so the loop keeps running.
                        if (saver != null)
                        {
                            saver.Save();
                        }
                    }
                    catch (System.Exception e) 
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
    }
    IEnumerator ObservableAchievements() {
        while (true)
        {
            if (!reached60)
            {
                // The first hero name found with Contains wins, and a level of 60 or more is
                // needed; for example an object named with "Rhys" at level 60 grants rhys_mastery
                // and reached60 ends all five checks.
                if (Stats.Instance.gameObject.name.Contains("Allure") && Level.Instance.current >= 60)
                {
                    SetAchievement("allure_mastery");
                    reached60 = true;
                }
                else
                if (Stats.Instance.gameObject.name.Contains("Ninn") && Level.Instance.current >= 60)
                {
                    SetAchievement("ninn_mastery");
                    reached60 = true;
                }
                else
                if (Stats.Instance.gameObject.name.Contains("Lance") && Level.Instance.current >= 60)
                {
                    SetAchievement("lance_mastery");
                    reached60 = true;
                }
                else
                if (Stats.Instance.gameObject.name.Contains("Rhys") && Level.Instance.current >= 60)
                {
                    SetAchievement("rhys_mastery");
                    reached60 = true;
                }
                else
                if (Stats.Instance.gameObject.name.Contains("Vylat") && Level.Instance.current >= 60)
                {
                    SetAchievement("vylat_mastery");
                    reached60 = true;
                }
            }
            if (!rich)
            {
                // The threshold is inclusive, so exactly 100000 qualifies.
                if (Wallet.Instance.money >= 100000)
                {
                    SetAchievement("who_wants_money");
                    rich = true;
                }
            }
            if (!petPal)
            {
                // An empty states list does not count, so at least one familiar is needed.
                if (Dravirel.Familiars.FamiliarBag.Instance != null && Dravirel.Familiars.FamiliarBag.Instance.states.Count > 0)
                {
                    // Familiars that are non-null and at level 25 or more are compared with the
                    // total; levels 30, 25 and 10 give 2 of 3, so no achievement yet.
                    if (Dravirel.Familiars.FamiliarBag.Instance.states.Count(f => f != null && f.level >= 25) == Dravirel.Familiars.FamiliarBag.Instance.states.Count) {
                        SetAchievement("family_ties");
                        petPal = true;
                    }
                }
            }
            // Polling every thirty seconds keeps these checks off the per-frame path.
            yield return new WaitForSeconds(30);
        }
    }


    /// <summary>
    /// With ignoreTimer false a call during the wait is dropped; with true it sends at once and
    /// restarts the timer.
    /// </summary>
    public void BatchSendSteamData(bool ignoreTimer = false) {
        if (!ignoreTimer)
        {
            if (_timer.Waiting)
            {
                return;
            }
        }
        if (!SteamManager.Initialized) {
            return;
        }
        // Restarting the timer before sending means a failed send still waits a full interval
        // before Batch tries again.
        _timer.StartTimer(_batchTime, true);
        try
        {
            SetStatistics(false);

            // StoreStats commits the values set above, then RequestCurrentStats fetches Steam's
            // copy again.
            SteamUserStats.StoreStats();
            SteamUserStats.RequestCurrentStats();
        }
        catch (System.Exception e) 
        {
            Debug.LogError(e);
        }
        
    }

    IEnumerator CallBacks() 
    {
        while (true) {
            // An exception from the callback pump is logged and the loop goes on.
            yield return new WaitForSeconds(2);
            try
            {
                Steamworks.SteamAPI.RunCallbacks();
            }
            catch (System.Exception e) 
            {
                Debug.LogError(e);
            }
        }
    }

    public void SetAchievement(string id) {
        if (SteamManager.Initialized)
        {
            // Granting sends immediately, bypassing and restarting the batch timer.
            SteamUserStats.SetAchievement(id);
            BatchSendSteamData(true);
        }
    }

    /// <summary>
    /// Updates the local count and Steam's value without storing, so the change reaches the server
    /// at the next BatchSendSteamData; without Steam the local count stays unchanged too.
    /// </summary>
    public void IncrementProgressStat(string statId, int value = 1) {
        if (SteamManager.Initialized)
        {
            int current = IncrementStatistic(statId, value);
            SteamUserStats.SetStat(statId, current);
        }
    }
    
}
