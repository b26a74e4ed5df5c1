/*
 * Lets a furnace lot take part in the ILotState save and load contract, carrying a settable
 * building type.
 */
using MoreMountains.Tools;
using UnityEngine;
using DebuggingEssentials;
using Dravirel.City;
using Dravirel.Economy;
using Dravirel.Item.Scriptable;

namespace Dravirel.City
{
    public class Furnace : MonoBehaviour, ILotState
    {
        public BuildingType Type { get; set; }
        
        
        public void Save()
        {
        }

        public void Load(GameObject lot)
        {
        }
    }
}
