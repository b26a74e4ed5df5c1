using System;
using UnityEngine;
using DebuggingEssentials;
using Random = UnityEngine.Random;

namespace Dravirel.Boss
{
    public class BossPoint : MonoBehaviour
    {
        public BossType boss;
        
        private void Awake()
        {
            // Delayed by three seconds so BossManager.Instance exists before registering; the
            // string must match the method name.
            Invoke("AddBossSpawnPoint", 3);
        }

        private void AddBossSpawnPoint()
        {
            BossManager.Instance.AddBossSpawnPoint(boss, transform);
        }

        // Start is called before the first frame update
        void Start()
        {
        }
    
        // Update is called once per frame
        void Update()
        {
        }
    }
}
