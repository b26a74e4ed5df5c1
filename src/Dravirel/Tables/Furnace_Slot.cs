/*
 * One furnace slot: an item stack that starts empty and a locked flag that starts true.
 */
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using Project.Framework;
using UnityEngine;
using Item = Dravirel.Item.Scriptable.Item;
using Task = System.Threading.Tasks.Task;
using Input = UnityEngine.Input;

namespace Dravirel.Tables
{
    [System.Serializable]
    public class Furnace_Slot
    {
        public ItemStack stack = new ItemStack();
        public bool locked = true;
    }
}
