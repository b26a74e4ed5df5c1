/*
 * Keeps an enemy's hit points and a damage-absorbing shell on the server and mirrors them to
 * clients through SyncVars and ClientRpc events. On the server, Start sets the maximum from level
 * and difficulty, unless another caller sets it, and scales it for mythic dungeon clusters.
 * RemoveHP drains the shell first, then _current, and then fires RPCs that raise the health events
 * on every client. Each server frame, Update calls Death, which, once HP is gone, sends the
 * ServerMobDeath message, notifies clients, schedules destruction and runs the heal and area
 * affixes. LateUpdate then copies the maximum and both percentages into SyncVars for client
 * handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using Mirror;
using com.ootii.Messages;

namespace Dravirel.RPG.Enemies
{
    public class EnemyHealth : NetworkBehaviour, IHealth
    {


        //Attributes
        private SpriteRenderer _sprite;
        private EnemyStats _stats;

        /// <summary>
        /// Set only by Death on the server; because it is synced, every peer's Update then hides
        /// this object's children.
        /// </summary>
        [SyncVar]
        public bool isDead = false;

        public event IHealthEventHandler OnAddHP;
        public event IHealthEventHandler OnRemoveHP;
        public event IHealthEventHandler OnHPChange;
        public event IHealthSimpleEventHandler OnDamage;

        public event IHealthEventHandler OnDeath;
        public delegate void BroadcastRespawnDelegate(GameObject mob);
        public event BroadcastRespawnDelegate OnBroadcastRespawn;
        public event EnemyHealthBaseDelegate OnEnemyTakeHit;

        public event IHealthEventHandler OnBossArmDeath;

        public DeathParticleType deathParticleType;
        Dravirel.MONNetwork.Core.NoyahID _noyah;
        Dravirel.Helpers.PXInterval hpBroadcastInterval;

        //Server
        [SyncVar]
        public float _networkedNormalized;
        [SyncVar] public float _networkedMax;
        [SyncVar]
        public float _networkedNormalizedShell;


        /// <summary>
        /// Default maximum, replaced on the server by SetCurrentHP, SetHP, SetHPAffix or
        /// ScaleHpWithDungeonLevel.
        /// </summary>
        [SyncVar]
        public float baseMax = 120f;

        /// <summary>
        /// Kept a whole number between 0 and Max by Add and Remove, which round after every change.
        /// </summary>
        [SyncVar] public float _current;
        /// <summary>
        /// Not a SyncVar, so clients see the shell only as a percentage through RPC arguments and
        /// _networkedNormalizedShell.
        /// </summary>
        [SerializeField]
        float shell = 0;

        public float Max { get { return baseMax; } }
        /// <summary>
        /// For example, 30 current HP over a Max of 120 gives 25.
        /// </summary>
        public float Normalized { get { return (100 * (_current / Max)); } }
        public float NormalizedShell { get { return (100 * (shell / Max)); } }

        [Header("Feedback")]
        public MoreMountains.Feedbacks.MMFeedbacks DamageFeedback;

        private List<AttributeModifier> modifiers = new List<AttributeModifier>();

        [Header("Respawn")]
        public bool isRespawnable = false;
        public bool isBoss;


        /// <summary>
        /// The two affix flags are acted on only inside Death, once, at the moment the enemy dies.
        /// </summary>
        public bool affixHealAfterDeath;
        [Header("Affix")]
        public float affixHealAfterDeathPercentage = 0.5f;
        SensorToolkit.RangeSensor2D _afterDeathSensor;
        public bool affixAOEAfterDeath;
        DungeonMobController _dungeonMob;

        public bool IsDungeonMob => _dungeonMob != null;
        /// <summary>
        /// When true, Start neither sets HP nor follows level changes, so the caller must use
        /// SetCurrentHP(level, bonus), SetHP or SetHPAffix itself.
        /// </summary>
        public bool hpInitHandledOutside = false;

        /// <summary>
        /// The cached components are used later without null checks: _stats in Start and Death,
        /// _sprite in the RPCs, _noyah in AutoDestruction.
        /// </summary>
        void Awake()
        {
            _sprite = GetComponent<SpriteRenderer>();
            _stats = GetComponent<EnemyStats>();
            _noyah = GetComponent<MONNetwork.Core.NoyahID>();
            _dungeonMob = GetComponent<DungeonMobController>();
        }

        /// <summary>
        /// Raises OnBossArmDeath with zero arguments on the local peer only; no RPC is sent.
        /// </summary>
        public void CastBossArmDeathEvent()
        {
            OnBossArmDeath?.Invoke(0,0,0,0);
        }


        /// <summary>
        /// Ao iniciar se escuta o evento do stats que é responsável por recalcular o hp de acordo com o novo level
        /// </summary>
        void Start()
        {
            // Only the server sets HP; clients receive it through the SyncVars.
            if (!isServer) return;
            if (!hpInitHandledOutside)
            {
                SetCurrentHP(_stats.currentLevel);
                // Every later level change recomputes the maximum and refills current HP to it.
                _stats.OnLevelChange += SetCurrentHP;
            }

            // The sensor is added one second after Start, so the heal affix finds no neighbours if
            // the enemy dies before then.
            Invoke("InitDeathSensor", 1f);
        }

        void InitDeathSensor()
        {
            // Server-only 50-unit sensor on the enemy layer that ignores this object; Death reads
            // its detected objects for the heal affix.
            _afterDeathSensor = gameObject.AddComponent<SensorToolkit.RangeSensor2D>();
            _afterDeathSensor.SensorRange = 50f;
            _afterDeathSensor.DetectsOnLayers = Helpers.GodSpawner.Instance.enemyLayerMask;
            _afterDeathSensor.IgnoreList.Add(gameObject);
        }



        /// <summary>
        /// O método recebe level e é utilizado para recalcular o hp
        /// </summary>
        /// <param name="level"></param>
        void SetCurrentHP(int level)
        {
            // The maximum comes from the stats' currentLevel, balanceBase and patent through the
            // current difficulty, not from the level argument.
            baseMax = Difficulty.Instance.current.GetHealth(_stats.currentLevel, _stats.balanceBase, _stats.patent);

            if (!IsDungeonMob)
            {
                // Outside a dungeon the enemy always starts at full HP.
                _current = Max;
            }

            else
            {
                ScaleHpWithDungeonLevel(baseMax);
            }


        }
        /// <summary>
        /// Same as the one-argument overload, but adds a flat bonus to the maximum before any
        /// dungeon scaling.
        /// </summary>
        public void SetCurrentHP(int level, float bonus)
        {
            baseMax = Difficulty.Instance.current.GetHealth(_stats.currentLevel, _stats.balanceBase, _stats.patent) + bonus;
            if (!IsDungeonMob)
            {
                _current = Max;
                
            }
            else
            {
                Debug.Log($"Antes:{baseMax}");
                ScaleHpWithDungeonLevel(baseMax);
                Debug.Log($"Depois:{_current}");
            }
        }

        /// <summary>
        /// Takes an explicit maximum instead of computing one from difficulty; dungeon mobs are
        /// still scaled.
        /// </summary>
        public void SetHP(float value)
        {
            baseMax = value;
            if (!IsDungeonMob)
            {
                _current = Max;
               
            }
            else
            {
                Debug.Log($"Antes:{baseMax}");
                ScaleHpWithDungeonLevel(baseMax);
                Debug.Log($"Depois:{_current}");
            }
        }

        /// <summary>
        /// Sets the maximum and refills HP with no dungeon scaling, even for dungeon mobs.
        /// </summary>
        public void SetHPAffix(float value)
        {
            baseMax = value;
            _current = Max;
        }

        /// <summary>
        /// Only a mythic current cluster changes the value; otherwise baseValue is kept, and in
        /// both cases current HP is refilled to the new Max.
        /// </summary>
        void ScaleHpWithDungeonLevel(float baseValue)
        {
            float finalHp = baseValue;

            if (Rooms.Dungeons.RoomClusterManager.Instance != null && Rooms.Dungeons.DungeonManager.Instance != null)
            {
                if (Rooms.Dungeons.RoomClusterManager.Instance.currentCluster != null)
                {
                    var cluster = Rooms.Dungeons.RoomClusterManager.Instance.currentCluster;

                    if (cluster.IsMythic)
                    {
                        float playerMult = Rooms.Dungeons.DungeonManager.Instance.perPlayerBonus.Evaluate(cluster.playerCount);
                        float mythicMult = Rooms.Dungeons.DungeonManager.Instance.mythicHpBonus.Evaluate(cluster.MythicLevel);

                        // Exemplo: aplicar os dois
                        finalHp *= playerMult * mythicMult;
                    }
                }
            }

            baseMax = finalHp;
            _current = Max;
        }

        /// <summary>
        /// A cada update testa-se a morte
        /// </summary>
        void Update()
        {
            // Runs on every peer, before the server check, so clients hide children once the
            // synced isDead arrives.
            if (isDead) DisableChildren();
            if (!isServer) return;
            // Death is polled every server frame, and its isDead guard makes its body run only
            // once.
            Death();
        }

        /// <summary>
        /// Teste da morte, caso hp esteja menor que 1 pode-se morrer, partiremos do principio de que o mob não é repetivel (respawnavel), entao enviamos o evento de death
        /// implementaremos respawn a parte
        /// </summary>
        public void Death()
        {
            // Remove rounds _current to whole numbers, so after damage this test means HP has
            // reached 0.
            if (_current < 1f && !isDead)
            {
                // Respawnable enemies send no death message or RPC and are not destroyed, but they
                // are still marked dead.
                if (isRespawnable == false)
                {
                    //ireward estipla o que eh entregue na morte de um mob
                    IReward reward = GetComponent<IReward>();
                    //disparamos a mensagem, dentro dela pode ser utilizado em MobController o metodo mob death
                    MessageDispatcher.SendMessage(this.gameObject, "ServerMobDeath",
                        new EnemyDeathData(transform.position, reward.XP, reward.Gold, deathParticleType, _stats.currentLevel,
                        this.gameObject.name), 0);
                    
                    // The server raises OnDeath here; RpcDeath raises it only on non-server peers,
                    // so a host does not raise it twice.
                    OnDeath?.Invoke(0, 0f, 0, 0);//Deprecate
                    RpcDeath();
                }
                // Bosses stay in the scene; other non-respawnable enemies are destroyed over the
                // network two seconds later.
                if (isBoss == false && isRespawnable == false)
                    Invoke("AutoDestruction", 2f);

                isDead = true;

                if (affixHealAfterDeath)
                {
                    if (_afterDeathSensor != null)
                    {
                        // Each detected enemy is healed by this percentage of its own Max, e.g.
                        // 0.5 of 400 adds 200, clamped by Add, and plays the heal effect on
                        // clients.
                        foreach (var other in _afterDeathSensor.DetectedObjects)
                        {
                            var health = other.GetComponent<EnemyHealth>();
                            if (health != null)
                            {
                                health.AddHP(health.Max * affixHealAfterDeathPercentage);
                                health.SendAffixHeal();
                            }
                        }
                    }                  
                }

                if (affixAOEAfterDeath)
                {
                    // The area is spawned on every client, and also on a host because the host
                    // runs ClientRpcs too.
                    RpcSpawnArea();
                }
            }
        }

        [ClientRpc]
        public void RpcSpawnArea() => SpawnArea();

        /// <summary>
        /// Spawns the pooled AOE object at this position, disables its Trap, and returns it to the
        /// pool after 10 seconds.
        /// </summary>
        public void SpawnArea()
        {
            GameObject tikiAOE = Lean.Pool.LeanPool.Spawn(Helpers.GodSpawner.Instance.tikiAOE, transform.position, Quaternion.identity);
            Trap trap = tikiAOE.GetComponent<Trap>();
            trap.Disable();

            Lean.Pool.LeanPool.Despawn(tikiAOE, 10f);
        }

        /// <summary>
        /// Called on the server, for example from a dying neighbour's Death, to show the heal
        /// effect on all clients.
        /// </summary>
        public void SendAffixHeal()
        {
            RpcSendAffixHeal();
        }

        [ClientRpc]
        void RpcSendAffixHeal()
        {
            // Any exception from spawning or playing the effect is logged and not propagated.
            try
            {
                var obj = Lean.Pool.LeanPool.Spawn(Helpers.GodSpawner.Instance.enemyAffixHeal);
                obj.GetComponent<Misc.ImpactFX>().Play();
                obj.transform.position = transform.position;
                   
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
               
            }

        }

        /// <summary>
        /// Deactivates only direct children; the object itself and this component stay active.
        /// </summary>
        void DisableChildren()
        {
            for (int i = 0; i < this.transform.childCount; i++)
            {
                this.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unloads the NoyahID component first, then destroys the object on the server and all
        /// clients.
        /// </summary>
        public void AutoDestruction()
        {
            _noyah.Unload();
            NetworkServer.Destroy(this.gameObject);
        }

       
        /// <summary>
        /// Despawn
        /// </summary>
        [ClientRpc]
        public void RpcDeath()
        {
            // A dead boss keeps its sprite visible.
            if (!isBoss)
                _sprite.enabled = false;

            if (!isServer)
                OnDeath?.Invoke(0f, 0f, 0, 0);

        }
        /// <summary>
        /// Spawn
        /// </summary>
        [ClientRpc]
        public void RpcRespawn()
        {
            // Only turns the sprite back on; isDead and HP are not reset here.
            _sprite.enabled = true;
        }

        /// <summary>
        /// Runs after Update, so the synced values include any damage or death processed in the
        /// same frame.
        /// </summary>
        private void LateUpdate()
        {
            if (!isServer) return;

            _networkedMax = Max;
            _networkedNormalizedShell = NormalizedShell;
            _networkedNormalized = Normalized;
        }

        /// <summary>
        /// Refills current HP to Max; the shell is left unchanged.
        /// </summary>
        public void Restore()
        {
            _current = Max;
        }

        /// <summary>
        /// Recebemos um valor positivo que vai ser removido do nosso hp, para a Main primeiramente remove do Shell
        ///  caso seja maior que o shell , o valor absoluto vai ser removido
        /// </summary>
        /// <param name="value">Remove do shell o damage caso tenha shell, passando para o _current caso sobre algo no shell</param>
        public void Remove(float value)
        {
            // Example: with a shell of 30 and 100 HP, a hit of 50 empties the shell, RemoveShell
            // returns 20, and HP drops to 80.
            if (isDead) return;

            var result = RemoveShell(value);
            _current = _current - result;
            _current = Mathf.RoundToInt(Mathf.Clamp(_current, 0, Max));
        }

        /// <summary>
        /// Unlike Remove, this has no isDead check, so it can raise the HP of a dead enemy.
        /// </summary>
        public void Add(float value)
        {
            _current = _current + value;
            _current = Mathf.RoundToInt(Mathf.Clamp(_current, 0, Max));
        }

        /// <summary>
        /// The shell can never exceed the enemy's Max HP.
        /// </summary>
        public void AddShell(float value)
        {
            shell += value;
            shell = Mathf.Clamp(shell, 0, Max);

        }

        /// <summary>
        /// Returns only the part of the damage the shell could not absorb: a shell of 30 hit for 10
        /// keeps 20 and returns 0.
        /// </summary>
        public float RemoveShell(float value)
        {
            float result = shell - value;
            shell -= value;
            shell = Mathf.Clamp(shell, 0, Max);

            if (result < 0)
            {
                return Mathf.Abs(result);
            }

            return 0;
        }

        public void RemoveAllShell()
        {
            shell = 0;

        }

        /// <summary>
        /// Essa rotina seja chamada Remove hp do client quando chamado evento, caso ele morra no cliente ele remove de todos os clients pq eh syncvar
        /// isso gera um interrupt na animação para ele, pois esta viva de um lado e morta de outro, esse caso será tratado mais tarde.
        /// </summary>
        /// <param name="value"></param>
        [Command(requiresAuthority = false)]
        public void CmdRemoveHp(float value)
        {
            // Any client may call this command without authority, so NaN and negative values are
            // rejected before they are applied as non-critical magic damage.
            if (float.IsNaN(value) || value < 0) return;
            RemoveHP(value, DamageType.Magic, false);
        }


        /// <summary>
        /// Heals and then sends both the add and change events to clients.
        /// </summary>
        public void AddHP(float value)
        {
            Add(value);
            RpcOnAddHP(value, Normalized, NormalizedShell, DamageType.Magic);
            RpcOnHPChange(value, Normalized, NormalizedShell, DamageType.Magic);
        }

        public void RemoveHP(float value, DamageType type, bool isCritical = false)
        {
            if (isDead) return;

            try
            {
                // Listeners receive the damage capped at the HP before the shell is applied, e.g.
                // a hit of 50 against 30 HP reports 30; exceptions they throw are swallowed so the
                // damage still lands.
                if (value >= _current)
                    OnEnemyTakeHit?.Invoke(Mathf.Clamp(value, 0, _current));
                else
                    OnEnemyTakeHit?.Invoke(value);
            }
            catch (System.Exception)
            {
            }

            Remove(value);

            // The RPCs are sent after Remove, so their percentage arguments already reflect this
            // hit.
            RpcOnRemoveHP(value, Normalized, NormalizedShell, type);
            RpcOnHPChange(value, Normalized, NormalizedShell, type);
        }

        /// <summary>
        /// Adds to the shell and sends only the change event.
        /// </summary>
        public void AddSH(float value)
        {
            AddShell(value);
            RpcOnHPChange(value, Normalized, NormalizedShell, DamageType.Magic);
        }

        public void RemoveAllSH()
        {
            RemoveAllShell();
            RpcOnHPChange(0f, Normalized, NormalizedShell, DamageType.Magic);
        }

        public float GetShell()
        {
            return 0;
        }


        /// <summary>
        /// Remove o HP no lado do client, ao mesmo tempo que emiti a dano, as informações são sincronizadas para que tudo na central renderize
        /// </summary>
        [ClientRpc]
        public void RpcOnRemoveHP(float value, float normalized, float normalizedShell, DamageType type)
        {
            // Runs on every client: plays the damage feedback, raises OnDamage, then OnRemoveHP
            // with rounded percentages from the arguments and the synced maximum.
            if (DamageFeedback != null)
            {
                DamageFeedback?.PlayFeedbacks();
            }

            OnDamage?.Invoke();
            OnRemoveHP?.Invoke(Mathf.RoundToInt(normalized), value, _networkedMax, Mathf.RoundToInt(normalizedShell));
        }

        /// <summary>
        /// Já atualizado remove normalizado, emiti o evento para informar todos os event listeners
        /// </summary>
        [ClientRpc]
        public void RpcOnHPChange(float value, float normalized, float normalizedShell, DamageType type)
        {
            // Receives the same values as RpcOnRemoveHP but raises only OnHPChange, for any kind
            // of change.
            OnHPChange?.Invoke(Mathf.RoundToInt(normalized), value, _networkedMax, Mathf.RoundToInt(normalizedShell));
        }

        /// <summary>
        /// Ao curar/carregar hp, informa todas as variaveis que podem influenciar na atualização da barra de hp (IHealthBarSubSystem)
        /// </summary>
        [ClientRpc]
        public void RpcOnAddHP(float value, float normalized, float normalizedShell, DamageType type)
        {
            // Unlike the other RPCs, this reads the synced fields instead of its percentage
            // arguments.
            OnAddHP?.Invoke(Mathf.RoundToInt(_networkedNormalized), value, _networkedMax, Mathf.RoundToInt(_networkedNormalizedShell));
        }



    }
}
