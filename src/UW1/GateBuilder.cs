/*
 * Builds and switches gates from a crafting panel for one side, chosen by isRight. Awake finds the
 * inventory, the gate object for that side and the crafting slots. A UIGate then calls
 * GateSelected to pass in its recipe, type and craftable flag, which fills the slots. Build spends
 * the recipe inputs and asks the player unit to build the gate, while Update keeps the build
 * button's interactable state equal to craftable.
 */
using System.Collections.Generic;
using Project.Framework.Crafting;
using Dravirel.Game.Crafting;
using Dravirel.Item;
using Dravirel.Misc;
using Dravirel.Singletons;
using UnityEngine;
using UnityEngine.UI;

namespace UW1
{
    public class GateBuilder : MonoBehaviour
    {
        #region Properties
        public Button build;

        public GameObject craftingSlotsGrid;

        GateScript GateScript;

        GateType type;
        Recipe recipe;
        bool craftable;
        /// <summary>
        /// Must be set before Awake, because Awake uses it to pick the object tagged "Gate" or
        /// "Gate2".
        /// </summary>
        public bool isRight;

        private List<CraftingSlot> craftingSlots = new List<CraftingSlot>();

        Inventory inventory;

        private GameObject gates;
        #endregion
        #region Lifecycle
        private void Awake()
        {
            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

            if (isRight)
            {
                gates = GameObject.FindGameObjectWithTag("Gate");
            }
            else
            {
                gates = GameObject.FindGameObjectWithTag("Gate2");
            }

            GateScript = gates.GetComponent<GateScript>();

            // Slots are gathered in child order, which is the order LoadSlots fills them in.
            foreach (Transform grid in craftingSlotsGrid.transform)
            {
                craftingSlots.Add(grid.GetComponent<CraftingSlot>());
            }
        }
        #endregion
        #region Methods
        public void GateSelected(UIGate g)
        {
            // Copies the UIGate's flag as it was last computed; it is not checked again against
            // the inventory here.
            craftable = g.craftable;
            recipe = g.recipe;
            type = g.type;

            LoadSlots();
        }

        public void Build()
        {
            GameObject t = null;

            // Only Gold, Iron and Wood map to a door, so type must be one of these whenever
            // craftable is true.
            switch (type)
            {
                case GateType.Gold:
                    t = GateScript.GoldDoor;
                    break;

                case GateType.Iron:
                    t = GateScript.IronDoor;
                    break;

                case GateType.Wood:
                    t = GateScript.WoodDoor;
                    break;
                default:
                    break;
            }

            // An already active door blocks the build, so nothing is consumed for a gate that
            // already stands.
            if(craftable && !t.activeSelf)
            {
                foreach(RecipeInput r in recipe.input)
                {
                    inventory.Consume(r.item, r.amount);
                }

                PlayerManager.unit.BuildGate(type, isRight);

                craftable = false;
            }

            // Slots are refreshed; after a build craftable stays false until a gate is
            // selected again.
            LoadSlots();
        }

        public void ChooseGate(GateType tp)
        {
            switch (tp)
            {
                case GateType.Gold:
                    GateScript.current = GateScript.GoldDoor.GetComponent<Unit>();
                    break;

                case GateType.Iron:
                    GateScript.current = GateScript.IronDoor.GetComponent<Unit>();
                    break;

                case GateType.Wood:
                    GateScript.current = GateScript.WoodDoor.GetComponent<Unit>();
                    break;
                default:
                    break;
            }

            // Restores the chosen door to full hp and clears dead and immune before recording the
            // type.
            GateScript.current.NetworkcurrentHp = GateScript.current.hp;
            GateScript.current.Networkdead = false;
            GateScript.current.Networkimmune = false;

            GateScript.Networktype = tp;
        }

        /// <summary>
        /// Needs a recipe from GateSelected first, with no more inputs than there are slots; two
        /// inputs fill slots 0 and 1 and leave the rest cleared.
        /// </summary>
        public void LoadSlots()
        {
            foreach(CraftingSlot slot in craftingSlots)
            {
                slot.Clean();
            }

            var x = 0;

            foreach(RecipeInput r in recipe.input)
            {
                craftingSlots[x].Assing(r.item, r.amount);

                x++;
            }
        }
        #endregion
        #region Loops

        private void Update()
        {
            if (craftable)
            {
                build.interactable = true;
            }
            else
            {
                build.interactable = false;
            }
        }
        #endregion
    }
}
