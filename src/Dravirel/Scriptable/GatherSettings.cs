/*
 * Asset wrapping a list of GatherSetting rows; a Biome holds one such asset per resource kind.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Scriptable{
    [CreateAssetMenu(fileName = "New GatherSettings", menuName = "Biome/GatherSettigns")]
    public class GatherSettings : ScriptableObject
    {
        public List<GatherSetting> gatherSettings = new List<GatherSetting>();   
    }
}
