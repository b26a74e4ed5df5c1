/*
 * Holds the world event, such as "none", "rain" or a faction's key, that is currently applied to
 * the local view. Events come from the local player's biome. Once the player unit exists, Update
 * hooks biome changes and respawns, and each of these reloads the biome's event list and
 * re-applies the current key. SetEvent picks the matching event, keeps a particle effect parented
 * to the camera in step with it, and refreshes the biome ambience.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.RPG;
using Dravirel.Singletons;
using Dravirel.World;
using UnityEngine;

namespace Dravirel.NoyahEvents {
    using Camera = UnityEngine.Camera;
    public class EventManager : MonoBehaviour {
        [Header("Event Status")]
        public string actualEventKey = "none";

        private List<NoyahEvent> events = new List<NoyahEvent>();

        public NoyahEvent actualEvent;

        [Header("Objects")]
        public new Camera camera;

        GameObject actualParticle;

        GameObject prefabParticle;

        public string testKey;

        Tracker tracker;

        private BiomeAmbient biomeAmbient;

        void Awake() {
            AccessUtility.eventManager = this;
        }

        private void Start() {
            biomeAmbient = AccessUtility.MistsOfNoyah.gameObject.GetComponent<BiomeAmbient>();
        }

        void Update() {
            // Runs once the player unit exists; after that the non-null tracker keeps the
            // listeners from being added again.
            if (PlayerManager.unit != null && tracker == null) {
                tracker = PlayerManager.unit.tracker;
                tracker.onBiomeChange.AddListener(ChangeBiome);
                PlayerManager.unit.Respawned.AddListener(Died);
                ChangeBiome(default);
            }
        }

        public void Died() {
            ChangeBiome(default);
        }

        public void ChangeBiome(Vector2 v) {
            // The new biome's list can hold its own asset under the same key, so re-applying
            // actualEventKey swaps in that biome's version.
            events = tracker.biomeState.events.list;
            SetEvent(actualEventKey);
            biomeAmbient.ChangeBiome();
        }

        public void SetEvent(string eventKey) {
            NoyahEvent e = events.FirstOrDefault(ev => ev.eventKey.Equals(eventKey));
            if (e != null) {
                actualEvent = e;
                actualEventKey = eventKey;
                if (e.particles != null) {
                    // Particles are rebuilt only when the prefab changes, so re-applying the same
                    // event keeps the running effect.
                    if (prefabParticle == null || e.particles != prefabParticle) {
                        prefabParticle = e.particles;
                        if (actualParticle != null) {
                            Destroy(actualParticle);
                        }

                        // Parenting with worldPositionStays false places the effect relative to
                        // the camera, so it moves with the camera.
                        actualParticle = Instantiate(e.particles, camera.transform, false);
                    }
                }
                else {
                    prefabParticle = null;
                    if (actualParticle != null) {
                        Destroy(actualParticle);
                    }
                }
            }
            else {
                // An unknown key falls back to the "none" event but leaves actualEventKey
                // unchanged. If "none" is missing too, actualEvent becomes null.
                e = events.FirstOrDefault(ev => ev.eventKey.Equals("none"));
                actualEvent = e;
                prefabParticle = null;
                if (actualParticle != null) {
                    Destroy(actualParticle);
                }
            }

            biomeAmbient.ChangeBiome();
        }

        public void TestRain() {
            SetEvent(testKey);
        }

        public void Clear() {
            // When the list has a "none" event, this sets actualEventKey to "none", which is one
            // of the two keys that let FactionManager.StartAttack begin an invasion.
            SetEvent("none");
        }
    }
}
