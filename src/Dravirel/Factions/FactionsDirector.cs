/*
 * Drives the faction managers from one place. On each time period it gives five of them a chance
 * to add a building and then saves their counts. On the server it also triggers the Chaos invasion
 * on a fixed schedule. Counts persist through ES3 in Factions.es3 under the persistent data path,
 * as one dictionary per world keyed by networkWorld.id. Start builds the save settings before
 * loading, so LoadStates and SaveStates rely on Start having run. Chaos is left out of the
 * periodic spawn and of save and load, so only Update sets its count.
 */
using System.Collections.Generic;
using Mirror;
using Dravirel.DefinitiveNetwork;
using Dravirel.Singletons;
using Dravirel.Time;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Factions {
    public class FactionsDirector : NetworkBehaviour {
        public NetworkWorld networkWorld;

        public Dictionary<FactionKind, int> factionsState = new Dictionary<FactionKind, int>();

        public TimeCounter timeManager;

        [HeaderAttribute("Factions")]
        public FactionManager Orcs;

        public FactionManager Nomads;

        public FactionManager IceTrolls;

        public FactionManager Tikis;

        public FactionManager Locust;

        public FactionManager Chaos;

        private ES3Settings _settings;

        private bool _chaosAttackStarted;

        public void Awake() {
            // Registered in Awake, ahead of any Start, so other objects can reach it through
            // AccessUtility.
            AccessUtility.factionsDirector = this;
        }

        public void Start() {
            timeManager.onPeriodChanged.AddListener(TimePasses);

            _settings = new ES3Settings();
            _settings.directory = ES3.Directory.PersistentDataPath;
            _settings.path = "Factions.es3";

            LoadStates();
        }

        public void Update() {
            if (!isServer) {
                return;
            }

            // Hour 18 on every seventh day starts the Chaos attack once, setting its count to 10.
            bool chaosHour = AccessUtility.timeCounter.currentHour.Hours == 18 &&
                (AccessUtility.dayCounter.daysPassed + 1) % 7 == 0;
            if (chaosHour && !_chaosAttackStarted) {
                Chaos.currentBuildings = 10;
                Chaos.StartAttack();
            }
            // The flag holds the previous frame's result, so the attack fires only on the first
            // frame of the window and rearms once the hour moves on. For example, daysPassed 6
            // gives (6 + 1) % 7 == 0, so hour 18 of that day qualifies.
            _chaosAttackStarted = chaosHour;
        }

        public void TimePasses() {
            Orcs.SpawnFactionBuilding();
            Nomads.SpawnFactionBuilding();
            IceTrolls.SpawnFactionBuilding();
            Tikis.SpawnFactionBuilding();
            Locust.SpawnFactionBuilding();

            SaveStates();
        }

        public void LoadStates() {
            if (!ES3.FileExists("Factions.es3")) {
                // A placeholder "init" key is written so that the file exists before the keyed
                // load.
                ES3.Save<string>("init", "", _settings);
            }

            // A world with no saved entry gets an empty dictionary, and LoadState then leaves
            // every manager's current count unchanged.
            factionsState = ES3.Load<Dictionary<FactionKind, int>>(networkWorld.id, new Dictionary<FactionKind, int>(),
                _settings);

            LoadState(Orcs);
            LoadState(Nomads);
            LoadState(IceTrolls);
            LoadState(Tikis);
            LoadState(Locust);
        }

        public void SaveStates() {
            SaveState(Orcs);
            SaveState(Nomads);
            SaveState(IceTrolls);
            SaveState(Tikis);
            SaveState(Locust);

            ES3.Save(networkWorld.id, factionsState, _settings);
        }

        public void SaveState(FactionManager manager) {
            // Updates the entry in place when it exists and adds it otherwise, so each type is
            // stored once per world.
            if (factionsState.ContainsKey(manager.type)) {
                factionsState[manager.type] = manager.currentBuildings;
                return;
            }

            factionsState.Add(manager.type, manager.currentBuildings);
        }

        public void LoadState(FactionManager manager) {
            if (factionsState.ContainsKey(manager.type)) {
                manager.currentBuildings = factionsState[manager.type];
            }
        }
    }
}
