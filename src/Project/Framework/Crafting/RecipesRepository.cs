/*
 * Scene component that exposes a serialized list of Recipe assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Project.Framework.Crafting {

    public class RecipesRepository : MonoBehaviour {

        public List<Recipe> recipes = new List<Recipe>();
    }
}
