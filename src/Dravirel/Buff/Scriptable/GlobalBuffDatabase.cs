/*
 * Asset holding a list of Buff definitions, in the form GlobalBuffManager.LoadDatabase accepts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Buff.Scriptable
{
    [CreateAssetMenu(fileName = "new GlobalBuffDatabase", menuName = "Combat/GlobalBuffDatabase")]
    public class GlobalBuffDatabase : ScriptableObject
    {
        public List<Buff> buffs = new List<Buff>();
    }
}
