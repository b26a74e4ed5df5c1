/*
 * Asset, created from the editor's create menu, that holds one serialized list of Recipe assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Project.Framework.Crafting {

    [CreateAssetMenu(fileName = "new GlobalRecipeDatabase", menuName = "GlobalRecipeDatabase", order = 0)]
    public class GlobalRecipeDatabase : ScriptableObject {

        public List<Recipe> recipes = new List<Recipe>();
    }
}
