/*
 * Holds the recipe assigned to one grid slot. RecipePopulator writes it, and the craft button and
 * ingredient panel read it.
 */
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class RecipeHolder : MonoBehaviour
    {
        public Project.Framework.Crafting.Recipe recipe;
    }
}
