/*
 * Scene singleton holding the inspector-filled list of records that map each relic type to its
 * prefab and sprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Relics
{
    public class RelicDatabase : MonoBehaviour
    {
        public static RelicDatabase Instance;

        [Header("Database")]
        public List<RelicRecord> database = new List<RelicRecord>();

        void Start()
        {
            Instance = this;
        }

        void Update()
        {
            
        }
    }
}
