/*
 * A networked lot that holds every possible building as a child and shows only the one whose token
 * matches the synced token string. Awake indexes the child Building and Extractor components by
 * token. The server loads this lot's token and hp from the save under id and then rewrites that
 * entry every second. Token changes all go through CmdSetToken into LoadBuilding, which sets the
 * token, resets health to the building's maxHp and sends feedback RPCs. Each frame, every peer
 * syncs visibility, collider and metadata, while the server checks health. A crystal lot is never
 * cleared: at zero hp it ends the invasion and rebuilds itself after a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using Dravirel.Corruption;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.Invasion;
using Dravirel.Item;
using SensorToolkit;
using UnityEngine;
using Lean.Pool;
using Dravirel.Item.Scriptable;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.UI.Inventory;
using UnityEngine.Rendering;
using com.ootii.Messages;
using EasyBuildSystem.Scripts.Runtime;
using Mirror;

namespace Dravirel.Buildings
{
    public class BuildingContainer : NetworkBehaviour
    {
        [Header("Buildings")] 
        public List<Building> buildings = new List<Building>();
        /// <summary>
        /// Filled by Fetch. Only the first child with a given token is registered here and gets its
        /// container set; later children with the same token remain only in the list.
        /// </summary>
        Dictionary<string, Building> _buildings = new Dictionary<string, Building>();
        
        [Header("Extractors")] 
        public List<Extractor> extractors = new List<Extractor>();
        Dictionary<string, Extractor> _extractors = new Dictionary<string, Extractor>();
        
        [Header("Token")] 
        [SyncVar]
        public bool isCrystal;
        public bool NetworkisCrystal { get => isCrystal; set => isCrystal = value; } // Mirror weaver property (no hook)
        [SyncVar]
        public string token; 
        public string Networktoken { get => token; set => token = value; } // Mirror weaver property (no hook)
        public Building currentBuilding;
        
        [Header("Vitals")] 
        public float maxHp;

        [Header("Crystal")]
        public GameObject[] MockChest;
        
        //Reads
        [Header("Read-only")]
        [SyncVar]
        public int id;
        public int Networkid { get => id; set => id = value; } // Mirror weaver property (no hook)

        [SyncVar]
        public string worldId;
        public string NetworkworldId { get => worldId; set => worldId = value; } // Mirror weaver property (no hook)
        /// <summary>
        /// The timer is evaluated only on the server, after the isServer check in Update, and
        /// rebuilds the crystal when it ends.
        /// </summary>
        PXTimer _crystalTimer = new PXTimer();
        public bool loaded;
        
        //GETTERS && SETTERS
        public bool HasBuilding => token != "" && token != " ";
        /// <summary>
        /// Reads hp from the BuildingHealth component fetched in Awake.
        /// </summary>
        public float CurrentHP => _health.currentHp;
        //Functions


        IEnumerator PassiveRestore()
        {
            // Waits two seconds before the first check.
            yield return new WaitForSeconds(2);

            // While this is a crystal with hp above zero and no invasion is running, it adds 50000
            // hp and then waits 15 seconds. Otherwise it yields one frame and checks again. It is
            // started in Awake on every peer, not only the server.
            while (true)
            {

                if (isCrystal)
                {
                    if (_health.currentHp > 0)
                    {
                        if (InvasionManager.Instance != null)
                        {
                            if (!InvasionManager.Instance.invasionInProgress)
                            {
                                _health.AddHP(50000);
                                
                                yield return new WaitForSeconds(15);
                            }
                        }
                    }
                }


                yield return null;
            }
            
        }
        private BuildingHealth _health;
        private PXFeedbackPlayer _player;
        private BoxCollider2D _containerCollider;
        public RangeSensor2D _vision;
        
        private void Awake()
        {
            _health = GetComponent<BuildingHealth>();
            _player = GetComponent<PXFeedbackPlayer>();
            _containerCollider = GetComponent<BoxCollider2D>();
            _vision = GetComponent<RangeSensor2D>();
            _crystalTimer.OnTimerEnd += _crystalTimer_OnTimerEnd;
            // Fetch runs in Awake, so the token lookups exist before Start loads the saved token
            // and before the first Update.
            Fetch();
            StartCoroutine(PassiveRestore());
            
            
            // HealthCheck ignores crystal death until this fires five seconds after Awake, so zero
            // hp during start-up does not end an invasion or start the respawn timer.
            Invoke("CheckForDestruction", 5);
        }

        private bool canCheckForDeath;
        
        void CheckForDestruction()
        {
            canCheckForDeath = true;
        }

        private void _crystalTimer_OnTimerEnd()
        {
            // The rebuild goes through the normal token command, so the crystal's health is reset
            // to its building's maxHp.
            Build("crystal");
        }
        


        /// <summary>
        /// The message argument is not read, and Start calls this with null. Only the server copies
        /// the saved token and hp for this id. loaded is set even when no entry exists.
        /// </summary>
        void Load(IMessage msg)
        {
            if (!isServer) return;

            if (NoyahSave.Instance != null)
            {
                if (NoyahSave.Instance.currentWorld != null && NoyahSave.Instance.currentWorld.buildings.ContainsKey(id))
                {
                    var state = NoyahSave.Instance.currentWorld.buildings[id];

                    if (state != null)
                    {
                        // The token is assigned before LoadBuilding, so this.token already equals
                        // the saved token there. As a result, no destruction feedback plays when
                        // the saved token is empty.
                        Networktoken = state.token;
                        // LoadBuilding resets health to the building's maxHp, so the saved hp must
                        // be assigned after it; swapping the two lines would restore every lot at
                        // full health.
                        LoadBuilding(token, true);
                        _health.NetworkcurrentHp = state.currentHp;
                    }
                }
            }
            loaded = true;
        }
        IEnumerator SaveRoutine()
        {
            // The first write happens 12 seconds after Start, then one every second for the life
            // of the object.
            yield return new WaitForSeconds(12);
            
            while (true)
            {
                Save();
                yield return new WaitForSeconds(1);
            }
        }
        void Save()
        {
            if (!isServer) return;

            if (NoyahSave.Instance != null)
            {
                if (NoyahSave.Instance.currentWorld != null)
                {
                    if (NoyahSave.Instance.currentWorld.buildings.ContainsKey(id))
                    {
                        // Each save replaces this id's entry with a fresh state holding the
                        // current token and hp. The id is the lot index given by
                        // BuildingDispatcher.
                        NoyahSave.Instance.currentWorld.buildings[id] = new BuildingContainerState()
                        {
                            index = id,
                            token = token,
                            currentHp = CurrentHP
                        };
                    }
                    else
                    {
                        NoyahSave.Instance.currentWorld.buildings.Add(id, new BuildingContainerState()
                        {
                            index = id,
                            token = token,
                            currentHp = CurrentHP
                        });
                    }
                }
            }

            loaded = true;
        }

        public void BuildCrystal()
        {
            // isCrystal is set before the token request, so LoadBuilding skips the building
            // feedback and HealthCheck takes the crystal branch.
            NetworkisCrystal = true;
            Build("crystal");
        }
        void Start()
        {
            // Everything in Start is server-only: it records the world's persistent name, loads,
            // and starts the periodic save.
            if (!isServer) return;
            
            if (NoyahSave.Instance != null)
            {
                if (NoyahSave.Instance.currentWorld != null)
                {
                    NetworkworldId = NoyahSave.Instance.currentWorld.persistentName;
                }
            }
            
            Load(null);
            StartCoroutine(SaveRoutine());
        }

        void GetCurrentBuilding()
        {
            // currentBuilding is replaced only when the token is known, so after a change to an
            // empty token it still points to the previous building.
            if (_buildings.ContainsKey(token))
            {
                currentBuilding = _buildings[token];
            }
        }
        
        void Update()
        {
            // These five steps run on every peer each frame: pick the building for the synced
            // token, show only that one, push worldId and id to all buildings, save their extra
            // state, and fit the collider.
            GetCurrentBuilding();
            HandleVisibility();
            UpdateMetadata();
            SaveAll();
            HandleCollider();

            // The crystal's destroyed animation follows hp below 1 on every peer, independently of
            // the server's death handling.
            if (isCrystal)
            {
                if (_health.currentHp < 1)
                {
                    _animator.SetBool("Destroyed", true);
                }
                else
                {
                    _animator.SetBool("Destroyed", false);
                }
            }
            
            // Only the server runs what follows: the respawn timer, the crystal token pin, health
            // checks and tower shooting.
            if (!isServer) return;
            _crystalTimer.Evaluate();
            // A crystal lot has its token forced back to crystal every server frame, so any other
            // token requested for it is overwritten on the next frame.
            if (isCrystal) Networktoken = "crystal";
            HealthCheck();
            
            if (currentBuilding != null)
            {
                if (currentBuilding.isTower == true)
                {
                    // A tower sets the sensor range to its radius every frame, then hands this
                    // container to the building, which can call ShootBullet.
                    _vision.SensorRange = currentBuilding.radius;
                    currentBuilding.HandleProjectile(this);
                }
            }
        }

        /// <summary>
        /// Server-side entry point that forwards straight to all clients; each client then spawns
        /// its own projectile.
        /// </summary>
        public void ShootBullet(Vector3 origin, Vector3 target, Vector2 projectileSpeed)
        {
            RpcShootBullet(origin, target, projectileSpeed);
        }
        
        [ClientRpc]
        void RpcShootBullet(Vector3 origin, Vector3 target, Vector2 projectileSpeed)
        {
            // The tower is looked up from this client's copy of token. If that copy does not map
            // to a tower with a bullet prefab, no projectile appears on this client.
            if (_buildings.ContainsKey(token))
            {
                var building = _buildings[token];
                
                if (building != null)
                {
                    if (building.isTower == true)
                    {
                        if (building.bullet != null)
                        {
                            // The bullet comes from the Lean pool rather than a fresh instantiate.
                            GameObject bullet = LeanPool.Spawn(building.bullet, origin, Quaternion.identity);
                            
                            var _projectile = bullet.GetComponent<ProjectileController>();

                            var hurtDamager = bullet.GetComponent<HurtDamager>();
                            // The projectile's damage source is the EnemyStats on this lot, read
                            // anew for every shot.
                            hurtDamager._stats = GetComponent<EnemyStats>();
                            
                            _projectile.Shoot(origin, target, projectileSpeed);
                            
                            building.ShowShootFeedback();
                        }
                    }
                }
            }
        }
        
        void UpdateMetadata()
        {
            foreach (var building in buildings)
            {
                if (building != null)
                {
                    building.UpdateMetadata(worldId, id);
                }
            }
        }
        void SaveAll()
        {
            foreach (var building in buildings)
            {
                if (building != null)
                {
                    // Each building's SaveMisc is wrapped separately, so one failing building only
                    // logs an error and the others still save this frame.
                    try
                    {
                        building.SaveMisc();
                        
                    }catch(Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
        void Fetch()
        {
            // Only direct children are scanned; buildings nested deeper are not found.
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);

                if (child != null)
                {
                    var building = child.GetComponent<Building>();

                    if (building != null)
                    {
                        buildings.Add(building);
                        // A duplicate token keeps its first building as the lookup entry, and only
                        // that one gets this container assigned.
                        if (!_buildings.ContainsKey(building.token))
                        {
                            building.container = this;
                            _buildings.Add(building.token, building);
                        }

                        
                    }

                    var extractor = child.GetComponent<Extractor>();

                    if (extractor != null)
                    {
                        extractors.Add(extractor);
                        if (!_extractors.ContainsKey(extractor.token))
                        {
                            _extractors.Add(extractor.token, extractor);
                        }
                        
                    }
                }
            }
        }

        void HealthCheck()
        {
            if (isCrystal)
            {
                if (_health.currentHp < 1 && canCheckForDeath)
                {
                    // The timer's Waiting state keeps the death sequence to a single run. The
                    // invasion end, the death feedback and the 360-second respawn start only when
                    // the timer is not already counting.
                    if (!_crystalTimer.Waiting)
                    {
                        if (InvasionManager.Instance != null)
                        {
                            InvasionManager.Instance.EndInvasion(false);
                        }
                        
                        RpcShowBuildingFX("crystal-death");
                        
                        _crystalTimer.StartTimer(360);
                    }
                }

                // Crystals always return here, so they never reach the normal destruction path
                // below.
                return;

            }
            
            // Other lots with hp below 1 and a real token are cleared. HasBuilding then turns
            // false, so this runs once per destruction.
            if (_health.currentHp < 1 && HasBuilding)
            {
                HandleDestruction();
            }
        }

        void HandleDestruction()
        {
            RpcShowBuildingFX("destruction");
            // An empty token hides every building through HandleVisibility. Unless some child has
            // an empty token, health and currentBuilding are left as they were.
            LoadBuilding("", false);
        }

        public void Destruct()
        {
            if (currentBuilding != null)
            {
                // Drops the current building's destruction loot at the lot position before
                // requesting the empty token.
                RequestLootBack(currentBuilding.destructionLoot);
            }
            Build(string.Empty);
        }
        public void RequestLootBack(List<LootSet> loot)
        {
            // Loot is thrown only while the token is non-empty; a single-space token still counts
            // as non-empty here.
            if (token != "")
            {
                GodSpawner.Instance.ThrowLootSimple(loot, transform.position);
            }
        }
        public void Build(string token)
        {
            SetToken(token, false);
        }
        public void SetToken(string token, bool fromLoading)
        {
            // Both Build and SetToken go through this command, so every token change is applied by
            // LoadBuilding.
            CmdSetToken(token, fromLoading);
        }
        void HandleVisibility()
        {
            foreach (var building in buildings)
            {
                if (building != null)
                {
                    building.SetVisible(building.token == token);
                }
            }
        }

        /// <summary>
        /// requiresAuthority is false, so the command is accepted from any client, not only an
        /// owner.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdSetToken(string token, bool fromLoading)
        {
            LoadBuilding(token, fromLoading);
        }

        void LoadBuilding(string token, bool fromLoading)
        {
            // Destruction feedback plays only on a change from a non-empty token to an empty one.
            // Building feedback plays for any real token on a non-crystal lot.
            if (this.token != "" && token == "")
            {
                RpcShowBuildingFX("destruction");
            }
            
            Networktoken = token;
            if (token != "" && token != " " && isCrystal == false)
            {
                RpcShowBuildingFX("building");
            }
            // An unknown token still updates the synced token but leaves health, currentBuilding
            // and the collider untouched.
            if (_buildings.ContainsKey(token))
            {
                currentBuilding = _buildings[token];
                SetHealth(_buildings[token].maxHp);
                HandleCollider();
            }
        }

        void HandleCollider()
        {

            if (_buildings.ContainsKey(token))
            {
                var building = _buildings[token];

                var collider = building.Collider;

                if (collider != null)
                {
                    
                    // The container collider copies the building collider's size, and its offset
                    // adds the collider's local y so a collider on a raised child stays aligned.
                    // For example, offset (0, 0.5) at local y 1 gives a container offset of (0,
                    // 1.5).
                    _containerCollider.offset = new Vector2(collider.offset.x, collider.offset.y + collider.transform.localPosition.y);
                    _containerCollider.size = collider.size;
                }
                
                
            }
        }

        [ClientRpc]
        void RpcShowBuildingFX(string id)
        {
            _player.PlayFeedback(id);
        }

        void SetHealth(float hp)
        {
            maxHp = hp;
            // Health is initialised from the new maxHp each time a known token is loaded.
            _health.Init(maxHp);
        }

        public void SpawnChest(string id)
        {
            RpcSpawnChest(id);
        }

        [ClientRpc]
        void RpcSpawnChest(string id)
        {
            // The prefab is chosen by corruption level: level 1 uses MockChest[0] and level 3 uses
            // MockChest[2]. The id argument is not read, and each client instantiates its own
            // local copy.
            GameObject obj = Instantiate(MockChest[CorruptionManager.Instance.CurrentLevel - 1], transform.position, Quaternion.identity);
        }

        #region Crystal

        [Header("Crystal Feedback!")] public MMFeedbacks crystalDeath;
        public Animator _animator;

        #endregion
    }
}
