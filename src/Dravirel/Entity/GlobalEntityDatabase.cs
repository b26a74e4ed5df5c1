/*
 * Asset that holds the list of GlobalEntity caps, which GlobalEntityManager.LoadDatabase registers
 * by prefab name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Entity
{
    [CreateAssetMenu(fileName = "GlobalEntityDatabase", menuName = "New Global Entity Database", order = 0)]
    public class GlobalEntityDatabase : ScriptableObject
    {
        public List<GlobalEntity> GlobalEntitiesList;
    }
}
