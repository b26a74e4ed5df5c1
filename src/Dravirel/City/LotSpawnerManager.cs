/*
 * Keeps the list of spawned lots and shares their building types with clients. On the server,
 * every 0.5 s it rebuilds serverCityState from instances and stores it as JSON in a SyncVar
 * string. Clients read CityStates by parsing that string, while the server gets the live object.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.City
{
    public class LotSpawnerManager : NetworkBehaviour
    {
        public static LotSpawnerManager Instance;
        /// <summary>
        /// Server-side registry that LotDetector's commands search by id; null entries are skipped
        /// when serializing.
        /// </summary>
        public List<Lot> instances = new List<Lot>();

        private CityState serverCityState = new CityState();
        [SyncVar] public string rawCityState;
        public CityState CityStates
        {
            get
            {
                // Each client access returns a freshly parsed CityState, so changes made to it are
                // not kept.
                if (isServer) return serverCityState;
                else return JsonUtility.FromJson<CityState>(rawCityState);
            }
        }

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            if (!isServer) return;
            InvokeRepeating(nameof(SerializeLotStates), 0f, 0.5f);
        }

        private void SerializeLotStates()
        {
            serverCityState.lotStates.Clear();

            foreach (Lot lot in instances)
            {
                if (lot != null)
                {
                    serverCityState.lotStates.Add(new LotState()
                    {
                        buildingType = lot.buildingType,
                        id = lot.id
                    });
                }
            }

            rawCityState = JsonUtility.ToJson(serverCityState);
        }
    }
}
