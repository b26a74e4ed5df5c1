// Stand-in for Odin Inspector and Serializer (and Ludiq's copy of it): the Serialized* bases are plain Unity bases; the LINQ helpers the game calls.
namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }
    public class SerializedScriptableObject : UnityEngine.ScriptableObject { }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static bool IsNullOrEmpty<T>(this System.Collections.Generic.IList<T> list) => list == null || list.Count == 0;
    }
}

// TimeData imports Sirenix.Serialization and takes no type from it.
namespace Sirenix.Serialization { internal static class NamespaceMarker { } }

// Ludiq's copy of the Odin Serializer: its LINQ helpers.
namespace Ludiq.OdinSerializer.Utilities
{
    public static class LinqExtensions
    {
        public static System.Collections.Generic.IEnumerable<T> ForEach<T>(this System.Collections.Generic.IEnumerable<T> source, System.Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }
    }
}
