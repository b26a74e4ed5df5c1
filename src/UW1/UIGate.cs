/*
 * Represents one selectable gate option with its recipe and type, and works out whether the
 * inventory covers the recipe. Craftable runs at Awake and again in Load, which then hands this
 * option to GateBuilder.
 */
using Project.Framework.Crafting;
using Dravirel.Item;
using Dravirel.Misc;
using UnityEngine;

namespace UW1
{
    public class UIGate : MonoBehaviour
    {
        #region Properties
        public Recipe recipe;
        public GateBuilder GateBuilder;

        public GateType type;
        public bool craftable = false;

        Inventory inventory;
        #endregion
        #region Lifecycle
        private void Awake()
        {
            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
            Craftable();
        }
        #endregion
        #region Methods
        public void Load()
        {
            Craftable();
            GateBuilder.GateSelected(this);
        }

        /// <summary>
        /// A single input that falls short sets the flag to false; needing 5 of an item while
        /// holding 3 gives false, and a recipe with no inputs stays true.
        /// </summary>
        public void Craftable()
        {
            craftable = true;

            foreach(RecipeInput r in recipe.input)
            {
                if(r.amount > inventory.Search(r.item))
                {
                    craftable = false;
                }
            }
        }
        #endregion
    }
}
