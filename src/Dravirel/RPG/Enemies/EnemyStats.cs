/*
 * Holds an enemy's networked combat stats. Base values come from the current difficulty per level
 * and are scaled by StatsModifier percentages. Start caches sibling components and resolves the
 * level on the server, whose Update mirrors the astral stun timer into a synced flag. Mirror
 * commands let any client stun, relevel or raise the attack event on the server, while the static
 * seal is a local flag set by a delayed coroutine and shown by a particle.
 */
using Mirror;
using com.ootii.Messages;
using System.Collections.Generic;
using Dravirel.Helpers;
using Dravirel.RPG.Talents;
using UnityEngine;

namespace Dravirel.RPG.Enemies
{
    public class EnemyStats : NetworkBehaviour
    {
        public delegate void OnLevelChangeHandler(int level);
        /// <summary>
        /// Raised by SetLevel after every stat has been recomputed.
        /// </summary>
        public event OnLevelChangeHandler OnLevelChange;

        [HeaderAttribute("Level")]
        [SyncVar]
        public int currentLevel = 1;
        public int NetworkcurrentLevel { get => currentLevel; set => currentLevel = value; } // Mirror weaver property (no hook)

        [HeaderAttribute("Stats - Autofill")]
        [SyncVar]
        public float _attack;
        [SyncVar]
        public float _magicAttack;
        [SyncVar]
        public float _armor;
        [SyncVar]
        public float _magicArmor;
        [SyncVar]
        public float _moveSpeed;
        [SyncVar]
        public float _critical;

        /// <summary>
        /// Synced copy of whether astralStunTimer is running, refreshed by the server every frame.
        /// </summary>
        [SyncVar] 
        public bool astralStun;
        /// <summary>
        /// Not a SyncVar, so each peer tracks its own seal.
        /// </summary>
        public bool staticSeal;
        /// <summary>
        /// Only created on the server in Start; null on clients.
        /// </summary>
        private PXTimer astralStunTimer;

        [HeaderAttribute("Resistances")]
        public Resistance fire = new Resistance(Elements.Fire) { amount = 10f };
        public Resistance ice = new Resistance(Elements.Ice) { amount = 10f };
        public Resistance water = new Resistance(Elements.Water) { amount = 10f };
        public Resistance earth = new Resistance(Elements.Earth) { amount = 10f };
        public Resistance air = new Resistance(Elements.Air) { amount = 10f };
        public Resistance holy = new Resistance(Elements.Holy) { amount = 10f };
        public Resistance blood = new Resistance(Elements.Blood) { amount = 10f };
        public Resistance arcane = new Resistance(Elements.Arcane) { amount = 10f };
        public Resistance corruption = new Resistance(Elements.Corruption) { amount = 10f };
        public Resistance nature = new Resistance(Elements.Nature) { amount = 10f };
        [HideInInspector]
        public List<Resistance> resistances = new List<Resistance>();

        public event AttackPlayerDelegate OnAttackPlayer;

        private Burning _burning;
        private StatsModifier _statsModifier;
        private EnemyHealth _health;

        public bool immuneToRetalliation;
        public bool isCorrupted;
        public MobPatent patent;
        public MobBalanceType balanceBase;
        public bool IsDead
        {
            get
            {
                // Without an EnemyHealth component the enemy never counts as dead.
                if (_health!=null) return _health.isDead;
                return false;
            }
        }

        public bool isBuilding;

        /// <summary>
        /// Modifiers are percentages: _attack 50 with a total modifier of 20 gives 60. This getter
        /// needs a StatsModifier component, as it has no null check.
        /// </summary>
        public float Attack => _attack + (_attack * (_statsModifier.attackTotalModifier / 100));
        public float MagicAttack
        {
            get
            {
                // Falls back to the raw value when there is no StatsModifier.
                float finalAttack = _magicAttack;
                if (_statsModifier != null)
                {
                    finalAttack +=finalAttack * (_statsModifier.attackTotalModifier / 100);
                }

                return finalAttack;
            }
        }

        public float Armor => _armor + (_armor * (_statsModifier.armorTotalModifier / 100));
        /// <summary>
        /// Magic armor shares armorTotalModifier with physical armor.
        /// </summary>
        public float MagicArmor => _magicArmor + (_magicArmor * (_statsModifier.armorTotalModifier / 100) );
        public float MoveSpeed => _moveSpeed + (_moveSpeed * (_statsModifier.moveSpeedTotalModifier / 100));
        public float Critical => _critical;

        [SyncVar] 
        public bool disableBodyBox;
        /// <summary>
        /// GAME SPECIFIC STATS
        /// </summary>
        private GameObject staticSealParticle;
        
        // Start is called before the first frame update
        void Start()
        {
            _burning = GetComponent<Burning>();
            _statsModifier = GetComponent<StatsModifier>();
            _health = GetComponent<EnemyHealth>();

            // Runs on every peer, so each has the resistance list and the seal particle.
            LoadResistanceOnList();
            SpawnStaticSealParticle();
            // Clients stop here; the timer and the level scaling exist only on the server.
            if (!isServer) return;
            astralStunTimer = new PXTimer();
            // Buildings skip SetLevel and keep their configured level and stats.
            if (isBuilding) return;

            // Adds the difficulty's bonus levels: level 3 with 2 bonus levels becomes 5.
            SetLevel(currentLevel + Difficulty.Instance.current.mobBonusLevels);
            if (isCorrupted)
            {
                MessageDispatcher.SendMessage(gameObject, "CalculateCorruptedMobLevel", this, 0f);
            }
        }

        void SpawnStaticSealParticle()
        {
            // Needs GodSpawner.Instance; the particle is parented to the enemy at its origin.
            staticSealParticle = Instantiate(GodSpawner.Instance.staticSealParticle, transform);
            staticSealParticle.transform.localPosition = Vector3.zero;
        }

        [Command(requiresAuthority = false)]
        public void CmdAttackPlayer()
        {
            OnAttackPlayer?.Invoke();
        }

        // Update is called once per frame
        void Update()
        {
            if (isServer)
            {
                if (astralStunTimer.Waiting)
                {
                    astralStun = true;
                }
                else
                {
                    astralStun = false;
                }
            }

            if (staticSealParticle != null)
            {
                // Shows the particle exactly while the local seal flag is set.
                staticSealParticle.SetActive(staticSeal);
            }
        }

        private void LoadResistanceOnList()
        {
            resistances.Add(fire);
            resistances.Add(ice);
            resistances.Add(water);
            resistances.Add(earth);
            resistances.Add(air);
            resistances.Add(holy);
            resistances.Add(blood);
            resistances.Add(arcane);
            resistances.Add(corruption);
            resistances.Add(nature);
        }

        [Command(requiresAuthority = false)]
        public void CmdApplyArcaneStun(float duration)
        {
            // Clearing first makes a new stun restart the timer with the new duration.
            astralStunTimer.ClearTimer();
            astralStunTimer.StartTimer(duration,false);
        }

        [Command(requiresAuthority = false)]
        public void CmdSetLevel(int level)
        {
            SetLevel(level);
        }

        /// <summary>
        /// Does nothing unless the StaticSeal singleton exists and is unlocked.
        /// </summary>
        public void ApplyStaticSeal(float time)
        {
            if (StaticSeal.Instance!=null)
            {
                if (StaticSeal.Instance.isUnlocked)
                {
                    StartCoroutine(AddStaticSeal(time));
                }
            }
        }

        public System.Collections.IEnumerator AddStaticSeal(float time)
        {
            // The seal appears a quarter second after the call.
            yield return new WaitForSeconds(0.25f);
            staticSeal = true;
            // Cancelling the pending removal makes a reapplied seal last the full new time instead
            // of ending on the old schedule.
            CancelInvoke("RemoveStaticSeal");
            Invoke("RemoveStaticSeal", time);
        }

        public void RemoveStaticSeal()
        {
            staticSeal = false;
        }
        public void ConsumeStaticSeal()
        {
            if (StaticSeal.Instance != null)
            {
                if (StaticSeal.Instance.isUnlocked)
                {
                    if (staticSeal)
                    {
                        // The flag is cleared before StaticSeal.Apply runs, so each seal triggers
                        // the effect at most once.
                        staticSeal = false;
                        StaticSeal.Instance.Apply(transform.position);
                    }
                }
            }
        }

        public void SetLevel(int level)
        {
            // Every base stat is looked up from the current difficulty for this level, balanceBase
            // and patent, replacing the previous values.
            currentLevel = level;
            _attack = Difficulty.Instance.current.GetAttack(currentLevel,balanceBase,patent);
            _magicAttack = Difficulty.Instance.current.GetMagicAttack(currentLevel, balanceBase, patent);
            _armor = Difficulty.Instance.current.GetArmor(currentLevel, balanceBase, patent);
            _magicArmor = Difficulty.Instance.current.GetMagicArmor(currentLevel, balanceBase, patent);
            _moveSpeed = Difficulty.Instance.current.GetMoveSpeed(currentLevel, balanceBase, patent);
            _critical = Difficulty.Instance.current.GetCritical(currentLevel, balanceBase, patent);
            OnLevelChange?.Invoke(currentLevel);
        }

    }
}
