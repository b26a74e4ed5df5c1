using System.Linq;
using Dravirel.Inventory;
using Dravirel.RPG;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The city's stations: the hero goes to one and presses Interaction; the paths of stacks and what the
    /// chat said, read for the asserts.</summary>
    static class Stations
    {
        /// <summary>Travels to the city (first time), walks to the station of that tag and presses Interaction.</summary>
        public static void Open(string tag)
        {
            var station = GameObject.FindWithTag(tag).transform.position;
            if (Mathf.Abs(Stats.Instance.transform.position.x - station.x) > 50)
            {
                LineReader.Run("Travel city");
                LineReader.Run(":wait 1");
            }
            WalkTo(Stats.Instance.transform, station.x);
            LineReader.Run(":wait 0.1");
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 0.1");
        }

        /// <summary>Steers the hero with typed Horizontal axis lines (his x read only to choose the way and the time)
        /// until he stands within reach of x.</summary>
        public static void WalkTo(Transform hero, float x)
        {
            for (int i = 0; i < 20; i++)
            {
                float dx = x - hero.position.x;
                if (Mathf.Abs(dx) < 0.5f) break;
                LineReader.Run($":axis Horizontal {Mathf.Sign(dx)} {Mathf.Clamp(Mathf.Abs(dx) / 6f, 0.05f, 2f).ToString(System.Globalization.CultureInfo.InvariantCulture)}");
            }
        }

        public static int Count(string id) => PlayerInventory.Instance.items.Where(s => !s.IsEmpty && s.instance.item.ID == id).Sum(s => s.amount);

        /// <summary>The path of the first active stack below <paramref name="root"/> holding the item.</summary>
        public static string Stack(string root, string id)
        {
            var stack = GameObject.Find(root).GetComponentsInChildren<Dravirel.UI.Inventory.UIStack>()
                .First(s => s.gameObject.activeInHierarchy && !s.item.IsEmpty && s.item.instance.item.ID == id);
            var path = stack.name;
            for (var t = stack.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        public static bool ChatSays(string text)
            => Chat.Instance.history.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text.Contains(text));
    }
}
