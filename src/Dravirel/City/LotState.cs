/*
 * Serializable snapshot of one lot's id and building type, with checks for the single-instance
 * building kinds, plus a CityState list that JsonUtility converts to and from text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.City
{
    [Serializable]
    public class LotState
    {
        public string id;
        public BuildingType buildingType;

        public bool IsFurnace => buildingType == BuildingType.Furnace;
        public bool IsMill => buildingType == BuildingType.Mill;
        public bool IsFarm => buildingType == BuildingType.Farm;
        public bool IsInn => buildingType == BuildingType.Inn;
    }

    [Serializable]
    public class CityState
    {
        public List<LotState> lotStates = new List<LotState>();
    }
}
