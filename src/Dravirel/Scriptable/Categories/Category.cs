/*
 * Item category asset: a title plus its Subcategory assets. Nothing here keeps this list in step
 * with each Subcategory.category.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Scriptable.Categories{
    [CreateAssetMenu(fileName = "New Item Category", menuName = "Database/Item/Categories/Category")]
    [System.Serializable]
    public class Category : ScriptableObject
    {
        public string title;
        public List<Subcategory> childs;
    }
}
