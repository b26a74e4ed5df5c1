/*
 * A networked city lot that holds one building at a time (furnace, mill, inn, farm or one of three
 * tower kinds), chosen by a synced building type that drives its visuals, collider shape and
 * health. Build and Demolish set that type, reset health and start or stop a repeating Shoot call.
 * On the server, Update also checks for destruction and picks an enemy target from the range
 * sensor. Shots and effects reach clients through ClientRpc calls, which spawn pooled projectiles
 * there. On every instance, Update toggles building objects, LateUpdate reshapes the collider, and
 * a farm lot advances its plant camps and fertilizer timer.
 */
using Lean.Pool;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UniRx;
using System;
using SensorToolkit;
using Dravirel.RPG;
using Dravirel.Misc;
using Dravirel.UI;

namespace Dravirel.City {
    using Time = UnityEngine.Time;
    /// <summary>
    /// Settings for one tower kind. Build, ResizeCollider and RpcShoot read them through
    /// minorTower, heavyTower, magicTower and currentTower.
    /// </summary>
    [Serializable]
    public class Tower {
        public GameObject instance;
        public Transform shootPoint;
        public MMFeedbacks shootFeedback;

        /// <summary>
        /// Passed to BuildingHealth.Init when this tower kind is built.
        /// </summary>
        public float maxHp;

        /// <summary>
        /// Only its size and offset are read; ResizeCollider copies them onto the lot's own
        /// collider.
        /// </summary>
        public BoxCollider2D collider;

        public GameObject projectile;

        public float range = 20f;
        /// <summary>
        /// Passed unchanged to ProjectileController.Shoot for every projectile this tower fires.
        /// </summary>
        public Vector2 speed = new Vector2(340f, 340f);
        /// <summary>
        /// Period in seconds of the repeating Shoot call; the first shot comes 2 seconds after
        /// Build.
        /// </summary>
        public float shootCooldown = 2f;
    }

    public class Lot : NetworkBehaviour {
        [SyncVar] public string id;

        /// <summary>
        /// Set through NetworkbuildingType and synced to clients, where Update and LateUpdate
        /// derive the visible building and collider from it each frame.
        /// </summary>
        [SyncVar] public BuildingType buildingType;
        public BuildingType NetworkbuildingType { get => buildingType; set => buildingType = value; } // Mirror weaver property (no hook)

        public MMFeedbacks buildingFeedback;

        [Header("Buildings")] 
        public GameObject backupColliderObject;
        public GameObject furnace;
        public GameObject mill;
        public GameObject inn;
        public GameObject farm;

        [Header("Towers")] 
        public RangeSensor2D vision;
        
        public Tower minorTower;
        public Tower heavyTower;
        public Tower magicTower;
        
        /// <summary>
        /// The tower whose projectile, shoot point and speed RpcShoot uses; ChooseCurrentTower
        /// reassigns it every frame.
        /// </summary>
        public Tower currentTower;

        /// <summary>
        /// The lot's own collider, reshaped in place; the serialized colliders below are only
        /// templates for size and offset.
        /// </summary>
        private BoxCollider2D _collider;
        private BoxCollider2D _defaultCollider;
        [SerializeField] private BoxCollider2D _furnaceCollider;
        [SerializeField] private BoxCollider2D _millCollider;
        [SerializeField] private BoxCollider2D _farmCollider;
        
        private SpriteRenderer _sprite;
        private BuildingHealth _buildingHealth;
        
        [Header("Feedbacks")]
        public MMFeedbacks desctructionFeedback;

        [Header("Target")]
        public GameObject target;
        public Transform targetTransform;
        /// <summary>
        /// Set together in OnDetectTarget and cleared together in OnLostTarget.
        /// </summary>
        public IHurtBox targetStats;

        /// <summary>
        /// True only for HeavyTower and MagicTower.
        /// </summary>
        public bool IsUpgradable => buildingType != BuildingType.None && IsTower && buildingType != BuildingType.MinorTower;

        public bool IsTower => buildingType == BuildingType.MinorTower || buildingType == BuildingType.HeavyTower ||
                               buildingType == BuildingType.MagicTower;

        public bool IsFurnace => buildingType == BuildingType.Furnace;
        public bool IsMill => buildingType == BuildingType.Mill;
        public bool IsFarm => buildingType == BuildingType.Farm;
        public bool IsInn => buildingType == BuildingType.Inn;

        public bool HasTarget => target != null;

        [Header("Data")] 
        public float furnaceMaxHp = 2400f;
        public float millMaxHp = 2400f;
        public float innMaxHp = 2400f;
        public float farmMaxHp = 2400f;

        /// <summary>
        /// _collider must be fetched before its size and offset are copied into the backup. Sensor
        /// listeners are added only on the server, so clients never pick targets.
        /// </summary>
        private void Start() {
            _collider = GetComponent<BoxCollider2D>();
            _defaultCollider = backupColliderObject.AddComponent<BoxCollider2D>();
            _defaultCollider.size = _collider.size;
            _defaultCollider.offset = _collider.offset;
            _sprite = GetComponent<SpriteRenderer>();
            _buildingHealth = GetComponent<BuildingHealth>();
            
            if (isServer) {
                vision.OnDetected.AddListener(OnDetectTarget);
                vision.OnLostDetection.AddListener(OnLostTarget);
            }
            
            InitFarm();
        }

        /// <summary>
        /// Inn shares the default shape with None. Running from LateUpdate means a type change made
        /// during Update is reflected in the collider in the same frame.
        /// </summary>
        public void ResizeCollider() {
            switch (buildingType) {
                case BuildingType.None:
                    _collider.size = _defaultCollider.size;
                    _collider.offset = _defaultCollider.offset;
                    break;
                case BuildingType.Furnace:
                    _collider.size = _furnaceCollider.size;
                    _collider.offset = _furnaceCollider.offset;
                    break;
                case BuildingType.Inn:
                    _collider.size = _defaultCollider.size;
                    _collider.offset = _defaultCollider.offset;
                    break;
                case BuildingType.Farm:
                    _collider.size = _farmCollider.size;
                    _collider.offset = _farmCollider.offset;
                    break;
                case BuildingType.Mill:
                    _collider.size = _millCollider.size;
                    _collider.offset = _millCollider.offset;
                    break;
                case BuildingType.MinorTower: 
                    _collider.size = minorTower.collider.size;
                    _collider.offset = minorTower.collider.offset;
                    break;
                case BuildingType.HeavyTower:
                    _collider.size = heavyTower.collider.size;
                    _collider.offset = heavyTower.collider.offset;
                    break;
                case BuildingType.MagicTower:
                    _collider.size = magicTower.collider.size;
                    _collider.offset = magicTower.collider.offset;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Sets the synced type, picks the health for it and, for towers, the matching
        /// currentTower, then resets health, plays build effects on clients and restarts the shot
        /// schedule.
        /// </summary>
        public void Build(BuildingType newType) {
            NetworkbuildingType = newType;
            
            float health = 0;
            switch (newType) {
                case BuildingType.None:
                    health = furnaceMaxHp;
                    break;
                case BuildingType.Furnace:
                    health = furnaceMaxHp;
                    break;
                case BuildingType.Inn:
                    health = innMaxHp;
                    break;
                case BuildingType.Farm:
                    health = farmMaxHp;
                    break;
                case BuildingType.Mill:
                    health = millMaxHp;
                    break;
                case BuildingType.MinorTower:
                    health = minorTower.maxHp;
                    currentTower = minorTower;
                    break;
                case BuildingType.HeavyTower: 
                    health = heavyTower.maxHp;
                    currentTower = heavyTower;
                    break;
                case BuildingType.MagicTower:
                    health = magicTower.maxHp;
                    currentTower = magicTower;
                    break;
                default:
                    health = furnaceMaxHp;
                    break;
            }                
            
            // Health starts full at the chosen maximum, e.g. a farm starts at farmMaxHp, 2400 by
            // default.
            _buildingHealth.Init(health);

            RpcBuildFx();

            // Cancelling first stops a rebuild or upgrade from leaving two repeating timers; e.g.
            // minor to heavy tower replaces the minor cooldown with the heavy one.
            CancelInvoke("Shoot");
            if (IsTower) {
                InvokeRepeating("Shoot", 2f, currentTower.shootCooldown);
            }

            // Every build empties all plant camps, including when a farm is rebuilt.
            ClearFarm();
        }

        /// <summary>
        /// Sends only the target's position at this moment, so clients fire at that point instead
        /// of following the target.
        /// </summary>
        public void Shoot() {
            if (targetTransform != null && targetStats != null && !targetStats.IsDead) {
                RpcShoot(targetTransform.position);
            }
        }

        [ClientRpc]
        public void RpcShoot(Vector2 targetPosition) {
            // If any step fails, the catch block does nothing and only this shot is skipped.
            try {
                // LeanPool may hand back a recycled instance, so the projectile is reset through
                // ProjectileController.Shoot rather than relying on its prefab state.
                GameObject newProjectileObj = LeanPool.Spawn(currentTower.projectile, currentTower.shootPoint.position,
                    Quaternion.identity);

                ProjectileController projectileController = newProjectileObj.GetComponent<ProjectileController>();
                projectileController.Shoot(currentTower.shootPoint.position, targetPosition, currentTower.speed);

                if(currentTower.shootFeedback != null)
                    currentTower.shootFeedback.PlayFeedbacks();
            } catch (Exception e) {
            }
        }

        [ClientRpc]
        public void RpcBuildFx() {
            buildingFeedback.PlayFeedbacks();
        }

        /// <summary>
        /// Runs on server and clients alike; each building object is active only when the synced
        /// type matches it, and the empty-lot sprite shows only for None.
        /// </summary>
        public void Update() {
            furnace.SetActive(buildingType == BuildingType.Furnace);
            mill.SetActive(buildingType == BuildingType.Mill);
            minorTower.instance.SetActive(buildingType == BuildingType.MinorTower);
            heavyTower.instance.SetActive(buildingType == BuildingType.HeavyTower);
            magicTower.instance.SetActive(buildingType == BuildingType.MagicTower);
            farm.SetActive(buildingType == BuildingType.Farm);

            _sprite.enabled = buildingType == BuildingType.None;
            
            ChooseCurrentTower();
            
            if (isServer) {
                CheckIfBuildingIsDestroyed();

                // OnDetectTarget fires only when an object enters range, so without this scan an
                // enemy already in range when the old target died would never be picked.
                if (!IsTargetValid()) {
                    if (vision.DetectedObjects.Count > 0) {
                        // FindValidTargetPredicate runs first and short-circuits, so
                        // GetComponent<IHurtBox>() is known non-null when its Type is read.
                        GameObject targetObject =
                            vision.DetectedObjects.FirstOrDefault(o => FindValidTargetPredicate(o) &&
                                o.GetComponent<IHurtBox>().Type == InstanceType.Enemy);

                        if (targetObject != null) {
                            OnDetectTarget(targetObject, vision);
                        }
                    }
                }
            }
            
            // Does nothing unless the lot is a farm.
            HandleFarm();
        }

        /// <summary>
        /// False for null, for objects without an IHurtBox and for dead ones; the enemy check is
        /// left to callers.
        /// </summary>
        public bool FindValidTargetPredicate(GameObject targetObject) {
            if (targetObject == null) return false;
            
            IHurtBox targetHurt = targetObject.GetComponent<IHurtBox>();
            if (targetHurt == null) {
                return false;
            }
            
            if (targetHurt.IsDead) {
                return false;
            }

            return true;
        }

        public void LateUpdate() {
            ResizeCollider();
        }

        /// <summary>
        /// No effect on an empty lot. Unlike CheckIfBuildingIsDestroyed, it also removes all
        /// plants.
        /// </summary>
        public void Demolish() {
            if (buildingType != BuildingType.None) {
                RpcDestruction();

                _buildingHealth.currentHp = 0f;
                NetworkbuildingType = BuildingType.None;
                CancelInvoke("Shoot");
                ClearFarm();
            }
        }

        /// <summary>
        /// Resetting the type to None makes the condition false on later frames, so the destruction
        /// effect plays once per building.
        /// </summary>
        public void CheckIfBuildingIsDestroyed() {
            if (_buildingHealth.currentHp <= 0f && buildingType != BuildingType.None) {
                RpcDestruction();

                _buildingHealth.currentHp = 0f;
                NetworkbuildingType = BuildingType.None;
                CancelInvoke("Shoot");
            }
        }
        
        [ClientRpc]
        public void RpcDestruction() {
            if (desctructionFeedback != null)
                desctructionFeedback.PlayFeedbacks();
        }

        protected virtual void OnDetectTarget(GameObject target, Sensor sensor) {
            // A tower keeps its current target while it is valid; newly detected enemies are ignored
            // until it is lost or invalid.
            if (!IsTargetValid()) {
                // Only enemies are accepted; other hurtboxes entering range are ignored.
                IHurtBox targetHurt = target.GetComponent<IHurtBox>();
                if (targetHurt != null && targetHurt.Type == InstanceType.Enemy) {

                    this.target = target;
                    targetTransform = target.transform;
                    targetStats = targetHurt;
                }
            }
        }

        /// <summary>
        /// Clears the target only when the lost object's Id matches the current target's Id, so
        /// other objects leaving range leave it in place.
        /// </summary>
        protected virtual void OnLostTarget(GameObject targetLost, Sensor sensor) {
            if (HasTarget && targetLost != null) {
                IHurtBox targetHurt = targetLost.GetComponent<IHurtBox>();
                if (targetHurt != null) {
                    if (this.target != null  && targetHurt.Id.Equals(targetStats.Id)) {
                        target = null;
                        targetStats = null;
                        targetTransform = null;
                    }
                }
            }
        }

        public bool IsTargetValid() {
            if (target == null) return false;
            if (targetStats == null) return false;
            if (targetStats.IsDead) return false;

            return true;
        }

        /// <summary>
        /// Non-tower types fall back to minorTower, so currentTower is never left pointing at a
        /// tower kind that is not built.
        /// </summary>
        public void ChooseCurrentTower() {
            switch (buildingType) {
                case BuildingType.MinorTower: currentTower = minorTower; break;
                case BuildingType.HeavyTower: currentTower = heavyTower; break;
                case BuildingType.MagicTower: currentTower = magicTower; break;
                default: currentTower = minorTower; break;
            }
        }

        /// <summary>
        /// Elapsed seconds over the fertilizer's duration, e.g. 30 of 60 seconds gives 0.5; 0 with
        /// no fertilizer.
        /// </summary>
        public float NormalizedFertilizerProgress {
            get {
                if (currentFertilizer != null) {
                    return currentFertilizerProgress / currentFertilizer.duration;
                }
                
                return 0;
            }
        }
        
        /// <summary>
        /// Multiplier clamped to 1 to 100, e.g. 0.5 becomes 1 and 250 becomes 100; 1 with no
        /// fertilizer.
        /// </summary>
        public float FertilizerBonus {
            get {
                if (currentFertilizer != null) {
                    return Mathf.Clamp(currentFertilizer.multiplier , 1, 100);
                }
                
                return 1;
            }   
        }
        
        [Header("Farm")]
        public string serializedFarmState;
        public List<PlantStatus> farmCamps = new List<PlantStatus>();
        public Fertilizer currentFertilizer;
        public float currentFertilizerProgress = 0f;

        /// <summary>
        /// Gives each camp a back-reference to its PlantStatus; called once from Start.
        /// </summary>
        public void InitFarm() {
            foreach (PlantStatus farmCamp in farmCamps) {
                farmCamp.camp.owner = farmCamp;
            }
        }

        /// <summary>
        /// Progress is not reset here, so a replacement fertilizer inherits the time already
        /// elapsed.
        /// </summary>
        public void AddFertilizer(Fertilizer fertilizer) {
            currentFertilizer = fertilizer;
        }

        public void RemoveFertilizer() {
            currentFertilizer = null;
            currentFertilizerProgress = 0f;
        }

        /// <summary>
        /// Looks up the seed by id in Farm.Instance.seeds and plants it into the first camp that is
        /// not full; false when the seed is unknown or every camp is full.
        /// </summary>
        public bool Plant(string seedId) {
            Seed seed = Farm.Instance.seeds.FirstOrDefault(s => s.id.Equals(seedId));
            
            if (seed == null) return false;
            
            PlantStatus camp = farmCamps.FirstOrDefault(c => c.isFull == false);
            if (camp == null) {
                return false;
            }

            camp.Plant(seed);



            return true;
        }

        public void HandleFarm() {
            if (IsFarm) {
                foreach (PlantStatus plantStatus in farmCamps) {
                    // Each camp's growth is scaled by the current fertilizer bonus.
                    plantStatus.UpdateProgress(FertilizerBonus);
                    plantStatus.UpdateCamps(false);
                }

                UpdateFertilizerProgress();
            }
        }

        public void UpdateFertilizerProgress() {
            if(currentFertilizer != null) {
                // Advanced by deltaTime since it is called from Update, so it counts real seconds
                // regardless of frame rate.
                currentFertilizerProgress += 1f * Time.deltaTime;
                
            } else {
                currentFertilizerProgress = 0f;
            }

            // The fertilizer is removed at 98 percent of its duration, e.g. after 49 seconds for a
            // 50 second duration.
            if (NormalizedFertilizerProgress >= 0.98f) {
                RemoveFertilizer();
            }
        }

        /// <summary>
        /// Called from Build and Demolish so a changed or demolished lot keeps no plants.
        /// </summary>
        public void ClearFarm() {
            foreach (PlantStatus plantStatus in farmCamps) {
                plantStatus.Remove();
            }
        }
    }
}
