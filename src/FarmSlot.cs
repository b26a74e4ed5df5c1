/*
 * A farm plot that grows one FarmSeed, shows one of three growth sprites, and keeps its state in
 * the current character's farm dictionary under its id. Start loads saved state after 5 seconds,
 * then saves every 2 seconds from 6 seconds on. PlantSeed fills only an empty slot, FarmPlant
 * advances growth each frame, and Collect checks readiness before Get, 0.25 seconds later, drops
 * the loot and empties the slot.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.MONGeneral;
using UnityEngine;

public class FarmSlot : MonoBehaviour
{
    public string id;
    public bool isEmpty;

    public SpriteRenderer _sprite;
    public FarmSeed currentSeed;
    public float currentProgress;

    public float growthRate = 1f;

    public MMFeedbacks _feedbacks;
    public bool collecting;
    void Start()
    {
        isEmpty = true;
        collecting = false;
        _sprite = GetComponent<SpriteRenderer>();

        // Loading at 5 seconds before the first save at 6 means that save writes the loaded seed
        // rather than the empty default state.
        Invoke("LoadSaveInfo", 5);
        InvokeRepeating("SaveInfo", 6, 2);
    }

    public void LoadSaveInfo(){
        if (NoyahSave.Instance == null) return;
        CharacterState st = NoyahSave.Instance.currentCharacter;
        if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null)
        {
            if (st != null)
            {
                // The dictionary is created on first use so the lookup below cannot hit a null.
                if (st.farm == null)
                {
                    st.farm = new Dictionary<string, FarmState>();
                }

                if (st.farm.ContainsKey(id))
                {
                    FarmState farm = st.farm[id];

                    // Saved empty slots are skipped; a seedId that the database lacks is ignored
                    // by LoadSeed.
                    if (!farm.isEmpty)
                    {
                        LoadSeed(farm.seedId, farm.currentProgress);
                    }
                }
            }
        }
    }

    public void SaveInfo()
    {
        if (NoyahSave.Instance == null) return;
        CharacterState st = NoyahSave.Instance.currentCharacter;
        if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null)
        {
            if (st != null)
            {
                if (st.farm == null)
                {
                    st.farm = new Dictionary<string, FarmState>();
                }

                FarmState farmState;

                // An empty slot is stored with seedId "" and isEmpty true; progress is written in
                // both cases.
                if (currentSeed != null)
                    farmState = new FarmState { currentProgress = currentProgress, id = id, seedId = currentSeed.itemId, isEmpty = false};
                else
                    farmState = new FarmState { currentProgress = currentProgress, id = id, seedId = "", isEmpty = true};
                // One entry per slot id is replaced or added, so two slots sharing an id overwrite
                // each other.
                if (st.farm.ContainsKey(id))
                {
                    st.farm[id] = farmState;
                }
                else
                {
                    st.farm.Add(id, farmState);
                }
            }
        }
    }

    public void LoadSeed(string id, float progress)
    {
        // The parameter id shadows the field. Null entries are skipped, the first itemId match
        // wins, and no match leaves the slot unchanged.
        var seed = FarmSeedDatabase.Instance.seeds.FirstOrDefault(s => s != null && s.itemId == id);

        if (seed != null)
        {
            collecting = false;
            isEmpty = false;
            currentProgress = progress;
            currentSeed = seed;
        }
    }

    public void PlantSeed(FarmSeed seed)
    {
        // An occupied slot ignores the new seed.
        if (isEmpty)
        {
            collecting = false;
            isEmpty = false;
            currentProgress = 0;
            currentSeed = seed;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isEmpty) {
            _sprite.sprite = null;
        }
        FarmPlant();
        
    }

    public void FarmPlant(){
        if (currentSeed != null)
        {
            float currentGrowth = 1f;

            if (InvasionManager.Instance != null)
            { 
                if (InvasionManager.Instance.raining)
                {
                    // Rain triples growth: with growthRate 1 progress rises 1 per second, 3 when
                    // raining, so growthValue 30 ripens in 30 or 10 seconds.
                    currentGrowth *= 3;
                }
            }

            currentProgress += growthRate*Time.deltaTime*currentGrowth;

            // With growthValue 30, progress 14 shows sprites[0], 15 shows sprites[1], and 30 or
            // more shows sprites[2]; progress keeps rising past ripeness.
            if (currentProgress >= currentSeed.growthValue)
                _sprite.sprite = currentSeed.sprites[2];
            else if (currentProgress >= currentSeed.growthValue/2)
                _sprite.sprite = currentSeed.sprites[1];
            else
                _sprite.sprite = currentSeed.sprites[0];
        }
    }

    public bool IsReady =>
        currentSeed != null && !isEmpty && currentProgress >= currentSeed.growthValue;

    public void Collect(){
        if (isEmpty) return;
        if (!IsReady) return;
        // The flag blocks repeat calls during the 0.25-second delay before Get.
        if (collecting) return;
        collecting = true;

        _feedbacks?.PlayFeedbacks();

        // The craft animation flag is set here and cleared in Get.
        Character.Instance._animator.SetBool("CraftHit", true);
        Invoke("Get", .25f);
    }

    public void Get(){
        isEmpty = true;
        collecting = false;
        Character.Instance._animator.SetBool("CraftHit", false);
        // Loot is thrown at the slot's position before currentSeed is cleared, since the loot is
        // read from it.
        GodSpawner.Instance.ThrowLootSimple(currentSeed.loot, transform.position);
        currentSeed = null;
    }
}
