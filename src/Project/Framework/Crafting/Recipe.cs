/*
 * Data asset describing one recipe: its inputs and output, the crafting time, a tier, a category
 * and its display texts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Project.Framework.Crafting {

    [CreateAssetMenu(fileName = "New Recipe", menuName = "Crafting/Recipe")]
    public class Recipe : ScriptableObject {

        public string title;

        [Header("Internationalization")]
        public string key;

        public List<RecipeInput> input = default;
        public RecipeOutput output;

        /// <summary>
        /// CraftingQueue waits this many real seconds for each output batch.
        /// </summary>
        [Range(0, 999)]
        public int time = 1;
        public float tier = 1;

        public string defaultTitle = "";
        public string defaultDescription = "";

        public Categories type;

    }
}
