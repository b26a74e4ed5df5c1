/*
 * Holds a serializable Item with a title, price and translation tag, and an empty abstract
 * ItemKind.
 */
using Sirenix.OdinInspector;

namespace Dravirel.BelvinixEditor.Models
{
    [System.Serializable]
    public class Item
    {
        public string Title;
        public int Price;
        public string TranslationTag;
    }

    public abstract class ItemKind
    {
        
    }

    
}
