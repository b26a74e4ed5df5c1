/*
 * A ScriptableObject, created from the Vendor asset menu, that only holds a list of scriptable
 * Item assets for a vendor.
 */
using System.Collections.Generic;
using SensorToolkit;
using UnityEngine;
using Dravirel.Invasion;
using Dravirel.Item.Scriptable;
using Dravirel.RPG.Enemies;

namespace Dravirel.Vendor
{
    [CreateAssetMenu(fileName = "new Vendor", menuName = "Vendor", order = 0)]
    public class SellList : ScriptableObject
    {
        public List<Item.Scriptable.Item> items = new List<Item.Scriptable.Item>();
    }
}
