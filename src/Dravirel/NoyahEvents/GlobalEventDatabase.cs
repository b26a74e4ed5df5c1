/*
 * Asset, created from the Event menu, that stores a list of NoyahEvent assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.NoyahEvents {
    [CreateAssetMenu(fileName = "new GlobalEventDatabase", menuName = "Event/GlobalEventDatabase", order = 0)]
    public class GlobalEventDatabase : ScriptableObject {
        public List<NoyahEvent> list = new List<NoyahEvent>();
    }
}
