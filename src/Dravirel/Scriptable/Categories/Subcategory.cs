/*
 * Item subcategory asset with a title and an icon, plus a reference back to its parent Category.
 */
using UnityEngine;

namespace Dravirel.Scriptable.Categories{
    [CreateAssetMenu(fileName = "New Item Subcategory", menuName = "Database/Item/Categories/Subcategory")]
    [System.Serializable]
    public class Subcategory : ScriptableObject
    {
        public string title;
        public Sprite icon;
        public Category category;
    }
}
