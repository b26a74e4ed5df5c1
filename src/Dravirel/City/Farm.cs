/*
 * Models farm plots. PlantStatus keeps one plot's seed and growth progress and pushes them to its
 * FarmCamp for display, while Seed and Fertilizer are data entries listed on the Farm singleton.
 * Planting resets progress and shows the new plant at once. Each UpdateProgress call adds frame
 * time scaled by a bonus, capped at the seed's time. Collecting throws the seed's loot at the camp
 * and empties the plot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DebuggingEssentials;
using Mirror;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.Item.Scriptable;
using UniRx;

namespace Dravirel.City
{
    using Time = UnityEngine.Time;
    /// <summary>
    /// camp must be assigned, since planting, updating, removing and collecting all use it.
    /// </summary>
    [Serializable]
    public class PlantStatus
    {
        public string seedId;
        public Seed seedInstance;
        
        public FarmCamp camp;

        public bool isFull;
        public float currentProgress;
        
        public float NormalizedProgress
        {
            get
            {
                if (seedInstance == null)
                {
                    return 0;
                }
                // For example, 250 of a 500 second seed gives 0.5.
                return currentProgress / seedInstance.time;
            }
        }

        public void Plant(Seed seed)
        {
            seedId = seed.id;
            seedInstance = seed;
            isFull = true;
            currentProgress = 0;
            
            // With init, the camp gets progress 0, the small stage, and picks currentPlant, which
            // Load then redraws at once.
            UpdateCamps(true);
            camp.currentPlant.Load();
        }

        public void SetEmpty()
        {
            seedId = "";
            seedInstance = null;
            isFull = false;
            currentProgress = 0;
        }

        public void UpdateProgress(float fertilizerBonus)
        {
            if (isFull)
            {
                // Counts real seconds; a 1.2 fertilizer makes a 500 second seed ready in about
                // 417 seconds.
                currentProgress += (1 * Time.deltaTime) * fertilizerBonus;

                if (seedInstance != null)
                {
                    // Capping at the seed time keeps NormalizedProgress at most 1.
                    currentProgress = Mathf.Clamp(currentProgress, 0, seedInstance.time);
                }
            }
        }

        public void UpdateCamps(bool init = false)
        {
            camp.UpdateCamp(seedInstance, isFull, init ? 0 : NormalizedProgress);
        }

        public void Remove()
        {
            camp.Remove();
            SetEmpty();
            currentProgress = 0;
        }

        public void Collect()
        {
            // Loot is read before SetEmpty clears the seed, so this order matters.
            GodSpawner.Instance.ThrowLootSimple(seedInstance.loot, camp.transform.position);
            SetEmpty();
            currentProgress = 0;
        }
    }

    [Serializable]
    public class Fertilizer
    {
        public string id;
        public Dravirel.Item.Scriptable.Item item;
        public float multiplier = 1.2f;
        public float duration = 120f;
    }

    [Serializable]
    public class Seed
    {
        public string id;
        public Dravirel.Item.Scriptable.Item item;
        public PlantSprite spriteType;
        public List<LootSet> loot;
        public float time = 500f;
    }

    public class Farm : MonoBehaviour
    {
        public static Farm Instance;
        public List<Fertilizer> fertilizers = new List<Fertilizer>();
        public List<Seed> seeds = new List<Seed>();

        private void Start()
        {
            // Set in Start, so scripts that read it in their own Awake still see null.
            Instance = this;
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
