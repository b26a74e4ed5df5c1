/*
 * Holds the current biome's spawn data, set through LoadInfo, and publishes itself as the static
 * Instance in Start, which AmbientSoundManager reads every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Dravirel.SpawnSystem;
using Dravirel.Rooms;
using Dravirel.Time;

public class BiomeGPS : MonoBehaviour
{
    public static BiomeGPS Instance;
    
    public BiomeSpawn data;

    public List<FishData> globalFishes = new List<FishData>();

    private void Start()
    {
        Instance = this;
    }

    public void LoadInfo(BiomeSpawn spawn)
    {
        data = spawn;
    }
}
