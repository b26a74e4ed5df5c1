using System;
using System.Collections.Generic;
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using UnityEngine;


[Serializable]
public class MamataSet
{
    public List<MamataItem> items = new List<MamataItem>();

    /// <summary>
    /// Adds one of each listed entry with its own rarity and power. PlayerInventory.Instance must
    /// already exist.
    /// </summary>
    public void AddItems()
    {
        foreach (var item in items)
        {
            PlayerInventory.Instance.AddItemByID(item.id,1,item.rarity,item.power);
        }
    }
}

public class ItemSetMamata : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public List<MamataSet> mamataSets = new List<MamataSet>();
}
