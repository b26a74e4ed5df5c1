/*
 * Inspector entry linking a relic type to its prefab and icon.
 */
using UnityEngine;

namespace Dravirel.Relics
{
    [System.Serializable]
    public class RelicRecord
    {
        public RelicType type;
        public GameObject relic;
        public Sprite sprite;
    }
}
