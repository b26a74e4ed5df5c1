/*
 * Crafting table component exposed through a static instance set in Awake. It holds a recipe
 * database and six output stacks.
 */
using System.Collections.Generic;
using Item = Dravirel.Item.Scriptable.Item;
using Dravirel.Managers;
using Dravirel.Inventory;
using UnityEngine;
using UnityEngine.UI;
using Project.Framework.Crafting;

using Task = System.Threading.Tasks.Task;
using RecipeItem = Project.Framework.Crafting.RecipeInput;

namespace Dravirel.Tables
{
    public class Crafting : MonoBehaviour
    {
        public static Crafting Instance;
        public List<ItemStack> output = new List<ItemStack>();

        public Project.Framework.Crafting.GlobalRecipeDatabase recipes;

        #region Build-ins

        private void Awake()
        {
            Instance = this;
        }
        private void Start()
        {
            // The six empty ItemStacks are added in Start, so code that reads output during
            // another component's Awake finds it empty.
            for (int i = 0; i < 6; i++)
            {
                output.Add(new ItemStack());
            }
        }
        private void Update()
        {
        }

        #endregion
    }
}
