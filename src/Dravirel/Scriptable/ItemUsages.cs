/*
 * Lists item usage slots; Serializable lets Unity store the chosen value.
 */
using System;

namespace Dravirel.Scriptable
{
    [Serializable]
    public enum ItemUsages
    {
        Consumable, 
        Weapon, 
        Head, 
        Chest, 
        Accessory,
        Monetary
    }
}
