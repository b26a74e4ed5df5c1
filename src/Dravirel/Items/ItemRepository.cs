/*
 * A scene component holding a list of item assets for ItemIndex to collect.
 */
using System.Collections.Generic;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Items
{
    public class ItemRepository : MonoBehaviour
    {
        public List<Dravirel.Scriptable.Item> items = new List<Dravirel.Scriptable.Item>();
    }
}
