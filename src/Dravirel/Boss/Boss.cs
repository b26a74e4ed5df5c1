/*
 * Serializable data tying a boss type to its prefab, spawn point and defeated flag.
 */
using UnityEngine;
namespace Dravirel.Boss
{
    [System.Serializable]
    public class Boss
    {
        public BossType type;
        public GameObject bossPrefab;
        public Transform spawnPoint;
        public bool defeated;
    }
}
