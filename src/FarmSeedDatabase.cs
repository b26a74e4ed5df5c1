/*
 * Holds the FarmSeed list and sets itself as the static Instance in Start; FarmSlot.LoadSeed
 * searches it by itemId.
 */
using System.Collections.Generic;
using Dravirel;
using Dravirel.MONGeneral;
using UnityEngine;

public class FarmSeedDatabase : MonoBehaviour
{
    public static FarmSeedDatabase Instance;

    public List<FarmSeed> seeds = new List<FarmSeed>();

    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
