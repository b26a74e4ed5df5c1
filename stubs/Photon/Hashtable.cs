// Stand-in for ExitGames.Client.Photon.Hashtable: Photon's property table, a dictionary of object keys and values.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        /// <summary>Photon's table answers null for a missing key rather than throwing.</summary>
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}
