/*
 * Marks a spot where the server may spawn a networked entity chosen from the biome at that
 * position. On Start, the server fetches the shared state for this position and, if its cooldown
 * allows, spawns a faction building or a random tree, ore, herb, chest or power-up. Spawned
 * chests, power-ups and faction entities keep a link back to this spot. SetResourceCollected marks
 * the state gathered, so the spot stays empty until the cooldown passes; faction spots also tell
 * their faction manager to remove the building.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.DefinitiveEntitySystem {
    public class WorldEntity : MonoBehaviour {
        public WorldEntityType type; 
        private WorldEntityState _state;
        
        private Utils.FactionWorldEntity faction;
        
        void Start() {
            // Copies that are not the server return here, so their _state is never fetched.
            if (!DefinitiveNetwork.NetworkInfo.isServer) return;
            
            // State is keyed by position, so any spot at the same position shares one cooldown,
            // even when this object is created again.
            _state = Singletons.AccessUtility.worldEntities.GetState(transform.position);

            if (_state.CanSpawn()) {
                // Faction spots skip the per-type gather tables and roll a faction building
                // instead.
                if (type == WorldEntityType.Faction) {
                    InstantiateFactionEntity(GetRandomFactionFromBiome(transform.position));
                    return;
                }
                
                InstantiateEntity(GetRandomEntityFromBiome(transform.position, type));
            }
        }

        public void SetResourceCollected() {
            if (type == WorldEntityType.Faction) {
                // The faction manager comes from the biome under this spot. A missing biome or an
                // unlisted faction leaves fm null, and the building calls are skipped.
                var biome = World.GPS.GetBiomeObject(World.GPS.GetPositionInWorld(transform.position));
                Factions.FactionManager fm = null;
                
                if (biome != null) {
                    switch (biome.faction) {
                        case FactionKind.Orcs: fm = Singletons.AccessUtility.factionsDirector.Orcs; break;
                        case FactionKind.Nomads: fm = Singletons.AccessUtility.factionsDirector.Nomads; break;
                        case FactionKind.Tikis: fm = Singletons.AccessUtility.factionsDirector.Tikis; break;
                        case FactionKind.IceTrolls: fm = Singletons.AccessUtility.factionsDirector.IceTrolls; break;
                        case FactionKind.Locust: fm = Singletons.AccessUtility.factionsDirector.Locust; break;
                    }
                }

                if (fm != null) {
                    fm.DespawnBuildingOnChunk();
                    fm.DestroyBuilding();
                }
            }
            
            // This runs for every entity type and starts the respawn cooldown in WorldEntityState.
            _state.SetGathered();
        }
        
        public void DespawnFaction() {
            if (type == WorldEntityType.Faction) {
                // Uses the spawned faction entity's position, so InstantiateFactionEntity must
                // have run first. Only Orcs and Nomads map to a manager here; any other faction
                // does nothing.
                var biome = World.GPS.GetBiomeObject(World.GPS.GetPositionInWorld(faction.transform.position));
                Factions.FactionManager fm = null;
                
                if (biome != null) {
                    switch (biome.faction) {
                        case FactionKind.Orcs: fm = Singletons.AccessUtility.factionsDirector.Orcs; break;
                        case FactionKind.Nomads: fm = Singletons.AccessUtility.factionsDirector.Nomads; break;
                    }
                }

                if (fm != null) {
                    fm.DespawnBuildingOnChunk();
                }
            }
        }

        public void InstantiateEntity(GameObject entity) {
            // A null prefab means the roll produced nothing, and the spot stays empty.
            if (entity == null) return;
            GameObject spawntable = Instantiate(entity, transform.position, Quaternion.identity);
            
            // Chests and power-ups get a Killable that links back to this spot, and they are
            // lowered by its yOffset; for example, y 10 with yOffset 0.5 gives 9.5.
            if (type == WorldEntityType.Chest || type == WorldEntityType.PowerUp) {
                Utils.Killable gather = spawntable.GetComponent<Utils.Killable>();
                gather.entity = this;
                gather.card = this.gameObject;

                Vector3 pos = spawntable.transform.position;
                pos.y -= gather.yOffset;
                spawntable.transform.position = pos;
            } else {
                Economy.Gatherable gather = spawntable.GetComponent<Economy.Gatherable>();    
            }
            
            Mirror.NetworkServer.Spawn(spawntable);
        }

        public void InstantiateFactionEntity(GameObject entity) {
            if (entity == null) return;
            GameObject spawntable = Instantiate(entity, transform.position, Quaternion.identity);

            Utils.FactionWorldEntity faction = spawntable.GetComponent<Utils.FactionWorldEntity>();
            faction.entity = this;
            faction.card = this.gameObject;

            Vector3 pos = spawntable.transform.position;
            pos.y -= faction.yOffset;
            spawntable.transform.position = pos;

            // Stored so that DespawnFaction can find the biome under the spawned building.
            this.faction = faction;

            Mirror.NetworkServer.Spawn(spawntable);
        }
        
        #region Static
        /// <summary>
        /// Returns null when there is nothing to spawn. The first try turns a null biome into null.
        /// A type with no case, such as Faction, leaves setting null, and the second try then fails
        /// and returns null.
        /// </summary>
        public static GameObject GetRandomEntityFromBiome(Vector2 position, WorldEntityType type) {
            var wc = World.GPS.GetPositionInWorld(position);

            Scriptable.Biome biome = World.GPS.GetBiomeObject(wc);
            Scriptable.GatherSettings setting = null;
                
            try {
                switch (type) {
                    case WorldEntityType.Tree:
                        setting = biome.treeGather;
                        break;

                    case WorldEntityType.Ore:
                        setting = biome.oreGather;
                        break;

                    case WorldEntityType.Herb:
                        setting = biome.herbGather;
                        break;

                    case WorldEntityType.Chest:
                        setting = biome.chestGather;
                        break;
                    
                    case WorldEntityType.PowerUp:
                        setting = biome.powerUpGather;
                        break;
                }
            } catch (System.Exception) {
                return null;
            }
            
            try {
                // The filter keeps entries whose level span contains the chunk level, both ends
                // included, so span 3 to 5 accepts level 5. With an empty filter the index below
                // throws, and the catch returns null.
                List<Scriptable.GatherSetting> filter =
                    setting.gatherSettings.FindAll(s => s.levelSpan.min <= wc.level && s.levelSpan.max >= wc.level);

                var id = Random.Range(0, filter.Count);
                var element = filter[id];
                // The integer Range excludes its upper bound, so trigger runs from 0 to 100. A
                // chance of 30 passes for 31 of the 101 values.
                int trigger = Random.Range(0 , 100 + 1);
                
                if (trigger <= element.chance) {
                    return element.prefab;
                }

                return null;
            } catch (System.Exception e) {
                return null;
            }            
        }

        /// <summary>
        /// Returns null for a null biome or for an unlisted faction (through the default case).
        /// </summary>
        public static GameObject GetRandomFactionFromBiome(Vector2 position) {
            Scriptable.Biome biome = World.GPS.GetBiomeObject(World.GPS.GetPositionInWorld(position));
            Factions.FactionManager fm = null;

            if (biome != null) {
                switch (biome.faction) {
                    case FactionKind.Orcs: fm = Singletons.AccessUtility.factionsDirector.Orcs; break;
                    case FactionKind.Nomads: fm = Singletons.AccessUtility.factionsDirector.Nomads; break;
                    case FactionKind.IceTrolls: fm = Singletons.AccessUtility.factionsDirector.IceTrolls; break;
                    case FactionKind.Locust: fm = Singletons.AccessUtility.factionsDirector.Locust; break;
                    case FactionKind.Tikis: fm = Singletons.AccessUtility.factionsDirector.Tikis; break;
                    default: return null;
                }
            }
            // The biome's building prefab is returned only when the manager's SpawnBuildingOnChunk
            // returns true.
            if (fm != null && fm.SpawnBuildingOnChunk())
            return biome.FactionBuilding;
            return null;
        }
        #endregion
    }
}
