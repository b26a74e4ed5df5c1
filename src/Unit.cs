/*
 * Networked game unit used for players, NPC mobs, crystals and gates: it holds synced base stats,
 * current HP and mana, status flags and a buff list, and the server makes every authoritative
 * change. Clients reach the server through Command methods (damage, equipment, buffs, stun,
 * immunity, gates), and the server answers through ClientRpc methods that play hit, knockback,
 * death and respawn effects. Each server frame clamps current HP and mana, and HP at or below zero
 * starts one of two death paths. Units without a despawner respawn after 2.5 seconds, while
 * non-NPC units with one play a death animation and despawn after 2 seconds. Buffs are added by
 * AddBuff and walked by BuffRoutine, which is restarted whenever it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mirror;
using Dravirel.DefinitiveCombat.UI;
using UnityEngine.Events;
using Dravirel.FX;
using Dravirel.NPC;
using Dravirel.Combat.UI;
using TordeVel.DataBinding;
using Dravirel.UI.DataBinding.Contexts;
using Dravirel.DefinitiveCombat;
using Dravirel.Spawn;
using Dravirel.World;
using Dravirel.Buff;
using Dravirel.Game;
using Dravirel.Misc;
using Dravirel.Item;
using Dravirel.Singletons;
using GateBuilder = UW1.GateBuilder;

public class Unit : NetworkBehaviour
{
    [Header("Base")]
    public int id;
    public FactionKind faction;

    /// <summary>
    /// Position flags set by the Set* methods below; ResetStates clears all twelve at once.
    /// </summary>
    [Header("State")]
    public bool storeArea;
    public bool storageArea;
    public bool millArea;
    public bool anvilArea;
    public bool furnaceArea;
    public bool cookingArea;
    public bool alchemyArea;
    public bool farmArea;
    public bool buyGateArea;
    public bool buyGateArea2;
    public bool portalArea;
    public bool enchantingArea;
    [SyncVar]
    [Header("HP")]
    public float hp;
    public float Networkhp { get => hp; set => hp = value; } // Mirror weaver property (no hook)
    [SyncVar]
    public float currentHp;
    public float NetworkcurrentHp { get => currentHp; set => currentHp = value; } // Mirror weaver property (no hook)
    [Header("Mana")]
    [SyncVar]
    public float mana;
    public float Networkmana { get => mana; set => mana = value; } // Mirror weaver property (no hook)
    [SyncVar]
    public float currentMana;
    public float NetworkcurrentMana { get => currentMana; set => currentMana = value; } // Mirror weaver property (no hook)
    [Header("Armor")]
    [SyncVar]
    public float armor;
    public float Networkarmor { get => armor; set => armor = value; } // Mirror weaver property (no hook)
    [HideInInspector]
    public float currentArmor;
    [SyncVar]
    public float magicArmor;
    public float NetworkmagicArmor { get => magicArmor; set => magicArmor = value; } // Mirror weaver property (no hook)
    [HideInInspector]
    public float currentMagicArmor;
    [Header("Attack")]
    [SyncVar]
    public float physicAttack;
    public float NetworkphysicAttack { get => physicAttack; set => physicAttack = value; } // Mirror weaver property (no hook)
    [HideInInspector]
    public float currentPhysicAttack;
    [SyncVar]
    public float magicAttack;
    public float NetworkmagicAttack { get => magicAttack; set => magicAttack = value; } // Mirror weaver property (no hook)
    [HideInInspector]
    public float currentMagicAttack;
    [SyncVar]
    public float attackSpeed = 1;
    public float NetworkattackSpeed { get => attackSpeed; set => attackSpeed = value; } // Mirror weaver property (no hook)
    [HideInInspector]
    public float currentAttackSpeed;
    [SyncVar]
    public float critical;
    public float Networkcritical { get => critical; set => critical = value; } // Mirror weaver property (no hook)
    [HideInInspector]
    public float currentCritical;
    [SyncVar]
    public float cooldownRate = 1;
    public float NetworkcooldownRate { get => cooldownRate; set => cooldownRate = value; } // Mirror weaver property (no hook)
    [SyncVar]
    [Header("Others")]
    public float immuneTime = 2;
    [SyncVar]
    public float KnockbackResistance = 1.5f;
    [SyncVar]
    public float moveSpeed;
    public float NetworkmoveSpeed { get => moveSpeed; set => moveSpeed = value; } // Mirror weaver property (no hook)
    [HideInInspector]
    public float currentMoveSpeed;
    [SyncVar]
    public float fishingPower;
    [HideInInspector]
    public float currentFishingPower;
    [SyncVar]
    public float gatheringPower;
    [HideInInspector]
    public float currentGatheringPower;

    [Header("Status")]
    public bool grounded;
    public bool hanging;
    public bool leaddering;
    public bool casting;
    public bool facingRight;
    [SyncVar]
    public bool paralized;
    public bool Networkparalized { get => paralized; set => paralized = value; } // Mirror weaver property (no hook)
    /// <summary>
    /// Set true for 0.5 seconds by PlayDamageAnimation.
    /// </summary>
    public bool localStun;
    [SyncVar]
    public bool snared;
    public bool Networksnared { get => snared; set => snared = value; } // Mirror weaver property (no hook)
    public bool localSnare;
    [SyncVar]
    public bool dead;
    public bool Networkdead { get => dead; set => dead = value; } // Mirror weaver property (no hook)
    public bool localAttacking;
    [SyncVar]
    public bool immune;
    public bool Networkimmune { get => immune; set => immune = value; } // Mirror weaver property (no hook)
    [SyncVar]
    public bool invisible;
    public bool Networkinvisible { get => invisible; set => invisible = value; } // Mirror weaver property (no hook)
    public bool inLiquid;
    /// <summary>
    /// Ensures only one BuffRoutine runs at a time; the routine clears it when it ends, and
    /// LateUpdate then starts a new one.
    /// </summary>
    public bool buffRoutineIsRunning;

    /// <summary>
    /// Active, non-one-shot buffs. Entries are dropped only by PlaceSingle and at the end of a
    /// BuffRoutine pass.
    /// </summary>
    public List<Buff> buffs = new List<Buff>();
    private SpriteRenderer _spriteRenderer;
    public NetworkIdentity identity;

    [Header("Equipments")]
    public ItemEntity helmet;
    public ItemEntity chest;
    public ItemEntity weaponEssence;
    public List<ItemEntity> accessories = new List<ItemEntity>();
    public List<Skill> skills = new List<Skill>();
    Dravirel.Game.MistsOfNoyah _mistsOfNoyah;

    [Header("UI")]
    public bool showSkillsOnUI;

    [Header("Events")]
    public AttributeChangeEvent OnCurrentHPChange;
    public AttributeChangeEvent OnCurrentManaChange;
    public UnitEventFX OnHitNetwork;
    public UnitEventFX OnDeadNetwork;
    public delegate void OnTakeDmg();
    public event OnTakeDmg OnTakeDamage;

    public event OnTakeDmg OnMobTakeHit;
    public event OnTakeDmg OnDead;
    public UnityEvent OnDeadServerOnly;

    [Header("Mob Events")]
    public UnitEventFX OnMobDead;
    public UnitEventFX OnMobTakeDamage;
    public UnitEventFX OnMobAggro;

    [Header("If it's Gate")]
    public bool isGate;
    /// <summary>
    /// HP value at the last change event; the floored value is compared each frame.
    /// </summary>
    private float lastHP;
    private float lastMana;

    public NetworkDamageable damageable;
    public Knockback _knockback;
    [Header("Despawn")] 
    public bool isCrystal;
    public bool isNpc;
    /// <summary>
    /// Chooses the death path: true means a Despawner and despawn after death, false means respawn
    /// in place.
    /// </summary>
    public bool shouldHaveDespawner = true;
    public float timeToCallGameOverScreen = 5;
    public Despawner despawner;
    Animator _animator;
    Immune _immune;
    Loot _loot;
    HeroHealthBar _hpBar;
    HeroHealthBar _manaBar;
    public Collider2D _collider2D;
    NPCDead _npcDead;
    HeroHPBarContext context;
    Rigidbody2D rb2d;


    [Header("Buff UI")]
    public EffectUIBehaviour buffUI;
    
    public Tracker tracker;
    public bool isActive = true;
    private void Start()
    {
        // Needs a scene object tagged MistsOfNoyah; LoadSkillsOnUI builds skill slots from its
        // prefab and bar.
        _mistsOfNoyah = GameObject.FindGameObjectWithTag("MistsOfNoyah").GetComponent<Dravirel.Game.MistsOfNoyah>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        damageable = GetComponent<NetworkDamageable>();
        identity = GetComponent<NetworkIdentity>();
        rb2d = GetComponent<Rigidbody2D>();
        _collider2D = GetComponent<Collider2D>();
        tracker = GetComponent<Tracker>();

        if (!buffRoutineIsRunning)
        {
            buffRoutineIsRunning = true;
            StartCoroutine(BuffRoutine());
        }

        // The unit starts at full HP, and lastHP matches it, so no HP change event fires on the
        // first frame.
        lastHP = hp;
        currentHp = hp;
        LoadSkillsOnUI();
        _knockback = GetComponent<Knockback>();

        if (shouldHaveDespawner)
        {
            // Only the server gets a Despawner, and only for non-NPC units; one is added if the
            // prefab lacks it.
            if (isServer && !isNpc)
            {
                despawner = GetComponent<Despawner>();
                
                if(despawner == null)
                    despawner = gameObject.AddComponent<Despawner>();
            
                if (despawner != null)
                {
                    despawner.distanceToDespawn = 80;
                }
            }
        }
        else
        {
            // This is the only place _immune is set, so post-hit immunity exists only for non-NPC
            // units without a despawner.
            if(!isNpc)
                _immune = GetComponent<Immune>();
        }

        if (hasAuthority || isServer)
        {
            // Other clients never get an animator reference. The RPCs that touch _animator
            // therefore check hasAuthority first.
            _animator = GetComponent<Animator>();
        }

        if (isServer)
        {
            _loot = GetComponent<Loot>();

            if (isNpc)
            {
                _npcDead = GetComponent<NPCDead>();
            }
        }

        if (hasAuthority)
        {
            if (!isNpc)
            {
                _hpBar = GameObject.FindGameObjectWithTag("PlayerHealthBar").GetComponent<HeroHealthBar>();
                _manaBar = GameObject.FindGameObjectWithTag("PlayerManaBar").GetComponent<HeroHealthBar>();
                _hpBar.SetHP(hp);
                _manaBar.SetHP(mana);
                context = ContextHolder.GetContext<HeroHPBarContext>(typeof(HeroHPBarContext));
            }
        }

        // Regeneration buffs are added on the server only. Non-crystal NPCs and crystals get HP
        // regen, and other units without a despawner get mana regen.
        if (isServer)
        {
            if (isNpc && !isCrystal)
            {
                AddBuffServer("crystal-hp-regen");
            }

            if (!shouldHaveDespawner && !isNpc && !isCrystal)
            {
                AddHeroRegen();
            }

            if (isCrystal)
            {
                AddBuffServer("crystal-hp-regen");
            }
        }          
    }

    public void AddHeroRegen()
    {
        AddBuffServer("hero-mana-regen");
    }

    /// <summary>
    /// Only the owning client builds slots, one per skill, with indexes 0, 1, 2… in list order.
    /// </summary>
    public void LoadSkillsOnUI()
    {
        if (!hasAuthority)
            return;

        if (showSkillsOnUI)
        {
            int index = 0;

            foreach (Skill skill in skills)
            {
                GameObject skillObj = Instantiate(_mistsOfNoyah.skillPrefab, _mistsOfNoyah.skillBar.transform);
                SkillSlot skillSlot = skillObj.GetComponent<SkillSlot>();
                skillSlot.LoadSkill(skill, index);
                index++;
            }
        }
    }

    public void SetParalized(bool state)
    {
        paralized = state;
    }


    public void UseItem(Dravirel.Item.Scriptable.Item item)
    {
    }
    
    /// <summary>
    /// A single buff replaces the one of its ID, which is removed first; one that does not renew
    /// is refused while that one stands.
    /// </summary>
    private bool PlaceSingle(Dravirel.Buff.Scriptable.Buff data)
    {
        if(data.doNotRenew && data.single && buffs.Any(b => b.data.ID.Equals(data.ID)))
            return false;
        
        if (data.single)
        {
            // Remove runs on each old instance, and its FX is destroyed, before the new buff is
            // built and applied.
            foreach (var old in buffs.Where(b => b.data.ID.Equals(data.ID)))
            {
                old.Remove();
                Destroy(old.FXInstance);
            }
            buffs.RemoveAll(b => b.data.ID.Equals(data.ID));
        }

        return true;
    }
    
    /// <summary>
    /// Adds a buff with this unit as both origin and target. Steps: the single-instance check, FX
    /// spawn, client sync from the server, then apply.
    /// </summary>
    public void AddBuff(Dravirel.Buff.Scriptable.Buff data, bool networkBuff = false)
    {
        if (!PlaceSingle(data))
            return;
        
        Buff buff = new Buff(data, this, this);
        buff.networkBuff = networkBuff;

        if (buff.data.FXPrefab != null)
        {
            // The FX is parented to the unit so it follows it. The prefab root must carry a
            // ParticleSystem.
            GameObject vfx = Instantiate(buff.data.FXPrefab, transform.position, Quaternion.identity, transform);
            ParticleSystem particle = vfx.GetComponent<ParticleSystem>();
            var particleShape = particle.shape;
            // The particle shape takes the unit's current sprite, so the effect matches the unit's
            // silhouette.
            particleShape.sprite = _spriteRenderer.sprite;
            buff.particle = particle;
            buff.FXInstance = vfx;
            buff.audioSource = vfx.GetComponent<AudioSource>();

            // Only direct children are reshaped; deeper descendants keep their own shape sprite.
            if (buff.data.shapeChild)
            {
                Transform parentObject = vfx.transform;

                for (int i = 0; i < parentObject.childCount; i++)
                {
                    ParticleSystem particle1 = parentObject.GetChild(i).gameObject.GetComponent<ParticleSystem>();
                    if (particle1)
                    {
                        var particleShape1 = particle1.shape;
                        particleShape1.sprite = _spriteRenderer.sprite;
                    }
                }
            }
        }

        // Only the ID crosses the network. Clients look it up and rebuild the buff locally with
        // networkBuff set to true.
        if (isServer && buff.data.syncOnNetwork)
        {
            RpcAddBuffOnNetwork(buff.data.ID);
        }

        // A one-shot buff is applied and removed at once and never enters the buffs list, so
        // BuffRoutine never sees it.
        if (!buff.data.oneShoot)
        {
            buff.Apply();
            buffs.Add(buff);
        }
        else
        {
            buff.Apply();
            buff.Remove();
        }
    }
    
    /// <summary>
    /// Same steps as the overload above, but the buff records the given origin;
    /// TakeDamageFromSomeone passes the attacker here.
    /// </summary>
    public void AddBuff(Dravirel.Buff.Scriptable.Buff data, Unit origin, bool networkBuff = false)
    {
        if (!PlaceSingle(data))
            return;
        
        Buff buff = new Buff(data, origin, this);
        buff.networkBuff = networkBuff;

        if (buff.data.FXPrefab != null)
        {
            GameObject vfx = Instantiate(buff.data.FXPrefab, transform.position, Quaternion.identity, transform);
            ParticleSystem particle = vfx.GetComponent<ParticleSystem>();
            var particleShape = particle.shape;
            particleShape.sprite = _spriteRenderer.sprite;
            buff.particle = particle;
            buff.FXInstance = vfx;
            buff.audioSource = vfx.GetComponent<AudioSource>();

            if (buff.data.shapeChild)
            {
                Transform parentObject = vfx.transform;

                for (int i = 0; i < parentObject.childCount; i++)
                {
                    ParticleSystem particle1 = parentObject.GetChild(i).gameObject.GetComponent<ParticleSystem>();
                    if (particle1)
                    {
                        var particleShape1 = particle1.shape;
                        particleShape1.sprite = _spriteRenderer.sprite;
                    }
                }
            }
        }

        if (isServer && buff.data.syncOnNetwork)
        {
            RpcAddBuffOnNetwork(buff.data.ID);
        }

        if (!buff.data.oneShoot)
        {
            buff.Apply();
            buffs.Add(buff);
        }
        else
        {
            buff.Apply();
            buff.Remove();
        }
    }
    
    [ClientRpc]
    void RpcAddBuffOnNetwork(string buffId)
    {
        // The host already added the buff in AddBuff, so it returns here to avoid adding a second
        // copy.
        if (isServer)
            return;
        
        Dravirel.Buff.Scriptable.Buff buff = GlobalBuffManager.Get(buffId);

        if (buff != null)
        {
            AddBuff(buff, true);
        }
    }

    /// <summary>
    /// Order per frame: server clamp, owner HP bar data, change events, then server death handling.
    /// </summary>
    void Update()
    {
        if (isServer)
        {
            ClampStats();
        }

        if (hasAuthority)
        {
            if (context != null)
            {
                // The HP bar context receives truncated integers, so 49.9 HP shows as 49.
                context.currentHp.Data = (int)currentHp;
                context.maxHp.Data = (int)hp;
                context.maxMana.Data = (int)mana;
                context.currentMana.Data = (int)currentMana;
            }
        }

        CheckForHPChanges();
        CheckForManaChanges();

        if (isServer)
        {
            // The inner dead check makes the death events, loot and death path run once per death,
            // not on every frame at zero HP.
            if (currentHp <= 0)
            {
                if (!dead)
                {
                    if (isNpc && !isCrystal)
                    {
                        try
                        {
                            // Any exception from the NPC death handler is caught here, so the
                            // events, loot and flags below still run.
                            _npcDead.Dead();
                        }
                        catch(Exception)
                        {
                            
                        }
                    }
                    
                    OnDead?.Invoke();
                    OnDeadServerOnly?.Invoke();

                    // Respawn path: the death RPC plays, the unit is paralized, and Respawn runs
                    // 2.5 seconds later on the server.
                    if (!shouldHaveDespawner && !isNpc)
                    {
                        RpcOnDeadNetwork();
                        paralized = true;
                        Invoke(nameof(Respawn), 2.5f);
                    }

                    if (_loot != null)
                    {
                        _loot.ThrowLoot();
                    }

                    dead = true;
                    immune = true;

                    // Despawn path for non-NPC units with a despawner. NPCs take neither path here
                    // and rely on the NPCDead call above.
                    if (shouldHaveDespawner && !isNpc)
                    {
                        Death();
                    }
                }

                // This repeats on every frame with HP at or below zero, so the flags stay set
                // until Respawn restores HP.
                dead = true;
                immune = true;
            }
        }
    }


    /// <summary>
    /// Runs on the server. It stops collisions and physics, plays the death animation, blocks
    /// further knockback and despawns after 2 seconds. It relies on despawner, which Start sets
    /// only for server-side non-NPC units with shouldHaveDespawner.
    /// </summary>
    public void Death()
    {
        RpcSendMobDeadEvent();
        _collider2D.enabled = false;
        rb2d.isKinematic = true;
        rb2d.velocity = Vector2.zero;

        if (_animator != null)
        {
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Attack", false);
            _animator.SetBool("Damage", false);
            _animator.SetBool("Death", true);
        }

        _knockback.immune = true;
        Invoke(nameof(Destruction), 2f);
    }

    public void Destruction()
    {
        despawner.Despawn();
    }

    void CallGameOverScreen()
    {

    }

    [Server]
    void DestroyEverything()
    {
    }

    [ClientRpc]
    void RpcCallGameOverScreen()
    {

    }

    // The part of attackSpeed that the cap holds back, given back once equipment or buffs lower it.
    private float _attackSpeedOverCap;

    /// <summary>
    /// Example: attackSpeed 2.2 plus an item's 0.5 gives 2.7, which is held at 2.4 with 0.3 kept
    /// aside. Removing the item gives 1.9 + 0.3 = 2.2 and nothing kept.
    /// </summary>
    private void ClampStats()
    {
        currentHp = Mathf.Clamp(currentHp, 0, hp);
        currentMana = Mathf.Clamp(currentMana, 0, mana);
        var uncappedAttackSpeed = attackSpeed + _attackSpeedOverCap;
        attackSpeed = Mathf.Clamp(uncappedAttackSpeed, 0, 2.4f);
        _attackSpeedOverCap = uncappedAttackSpeed - attackSpeed;
    }

    /// <summary>
    /// Server side, called by Invoke. Buffs are cleared before the death debuff and regen are
    /// added, so the new buffs are not caught by the clear.
    /// </summary>
    private void Respawn()
    {
        Respawned.Invoke();

        RemoveAllBuffs();
        AddBuffServer("debuff-death");
        AddHeroRegen();
        paralized = false;
        dead = false;
        immune = false;

        // HP and mana return to their maximums. lastHP then differs, so the change events fire on
        // the next frame.
        currentHp = hp;
        currentMana = mana;

        // On the owning client, RpcRespawn moves the unit to the respawn point and keeps 85% of
        // the money, truncated; 999 becomes 849.
        RpcRespawn();
    }

    private void AddBuffServer(string id)
    {
        Dravirel.Buff.Scriptable.Buff buff = GlobalBuffManager.Get(id);

        if (buff != null)
        {
            AddBuff(buff);
        }
    }

    [ClientRpc]
    public void RpcRespawn()
    {
        if (hasAuthority)
        {
            _animator.SetBool("Death", false);
            transform.position = AccessUtility.respawnPoint.position;
            PlayerManager.wallet.money = (int)(PlayerManager.wallet.money * 0.85f);
        }
    }

    /// <summary>
    /// Invoked first in Respawn, on the server only.
    /// </summary>
    public UnityEvent Respawned;

    /// <summary>
    /// Floored values are compared. Going from 50.7 to 50.2 fires nothing (both floor to 50), but
    /// 50.7 to 49.9 fires (false, -1). Clients run this on the synced currentHp.
    /// </summary>
    private void CheckForHPChanges()
    {
        var curHP = (int)Math.Floor(currentHp);
        var lasHP = (int)Math.Floor(lastHP);

        if (lasHP != curHP)
        {
            bool isIncrease = false;
            var diff = 0;
            if (curHP > lasHP)
            {
                isIncrease = true;
            }

            diff = curHP - lasHP;
            OnCurrentHPChange.Invoke(isIncrease, diff);

            lastHP = currentHp;
        }
    }

    /// <summary>
    /// Like the HP check, but the event fires only on increases. A drop still updates lastMana, so
    /// the next rise is measured from the lower value.
    /// </summary>
    private void CheckForManaChanges()
    {
        var curMana = (int)Math.Floor(currentMana);
        var lasMana = (int)Math.Floor(lastMana);

        if (lasMana != curMana)
        {
            bool isIncrease = false;
            var diff = 0;
            if (curMana > lasMana)
            {
                isIncrease = true;
            }

            diff = curMana - lasMana;

            if (isIncrease)
                OnCurrentManaChange.Invoke(isIncrease, diff);

            lastMana = currentMana;

        }
    }

    /// <summary>
    /// Restarts BuffRoutine as soon as the previous pass has ended, so buffs are walked
    /// continuously.
    /// </summary>
    private void LateUpdate()
    {
        if (!buffRoutineIsRunning)
        {
            buffRoutineIsRunning = true;
            StartCoroutine(BuffRoutine());
        }

        // Clients also disable the collider of a dead despawning unit, mirroring Death on the
        // server.
        if (!isServer)
        {
            if (currentHp <= 0 || dead)
            {
                if (shouldHaveDespawner && !isNpc)
                {
                    _collider2D.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Each unexpired buff is renewed and costs one frame, so with three live buffs a pass spans
    /// three frames. Expired buffs are removed and their FX destroyed in the same frame. Count is
    /// re-read each step, so buffs appended during a pass are included.
    /// </summary>
    public IEnumerator BuffRoutine()
    {
        int toRemove = 0;
        for (int i = 0; i < buffs.Count; i++)
        {
            Buff buff = buffs[i];
            
            if (!buff.Expired())
            {
                buff.Renew();
                yield return null;
            }
            else
            {
                buff.Remove();
                Destroy(buff.FXInstance);
                toRemove++;
            }
        }

        if (toRemove > 0)
        {
            // List entries are dropped only after the loop, so indexes stay valid while it runs.
            buffs.RemoveAll(b => b.Expired());
        }

        buffRoutineIsRunning = false;
        StopCoroutine(BuffRoutine());
    }

    /// <summary>
    /// The server applies damage directly, while a client sends the skill ID and network identities
    /// through a Command.
    /// </summary>
    public void ApplyDamageOnSomeone(Attack attack)
    {
        if (isServer)
        {
            ApplyDamage(attack.skill.ID, attack.isLeftOfTheTarget, identity, attack.target.identity);
        }
        else
        {
            CmdApplyDamageOnSomeone(attack.skill.ID, attack.isLeftOfTheTarget, identity, attack.target.identity);
        }
    }

    [Command]
    public void CmdApplyDamageOnSomeone(string skillId, bool isLeftOfTheTarget, NetworkIdentity origin, NetworkIdentity target)
    {
        ApplyDamage(skillId, isLeftOfTheTarget, origin, target);
    }

    public void ApplyDamage(string skillId, bool isLeftOfTheTarget, NetworkIdentity origin, NetworkIdentity target)
    {
        // The target must carry a Unit component; the damage itself is resolved on the target.
        target.GetComponent<Unit>().TakeDamageFromSomeone(skillId, isLeftOfTheTarget, origin);
    }


    /// <summary>
    /// Uses _animator, which is set only on the server or the owning client.
    /// </summary>
    public void PlayDamageAnimation()
    {
        _animator.SetBool("Damage", true);
        localStun = true;
        Invoke(nameof(DisableDamageAnimation), 0.5f);
    }

    public void DisableDamageAnimation()
    {
        _animator.SetBool("Damage", false);
        localStun = false;
    }

    /// <summary>
    /// Runs on the server. Immune or dead targets ignore the hit completely, buffs included.
    /// </summary>
    public void TakeDamageFromSomeone(string skillId, bool isLeftOfTheTarget, NetworkIdentity origin)
    {
        if (immune || dead)
        {
            return;
        }

        Dravirel.DefinitiveCombat.Scriptable.Skill skill = GlobalSkillManager.Get(skillId);

        // Benefic skills skip the hit events, immunity and knockback, but still pass through the
        // armor step and the skill's buffs below.
        if (!skill.isBenefic)
        {
            RpcOnHitNetwork();
            OnTakeDamage?.Invoke();
            RpcTakeDmgEvent();

            // Invulnerability frames apply only when an Immune component was cached in Start;
            // StopImmune ends them after immuneTime.
            if (_immune != null)
            {
                immune = true;
                _immune.StartImmune();
                Invoke(nameof(StopImmune), immuneTime);
            }
        }

        Unit unit = origin.GetComponent<Unit>();
        Attack attack = new Attack(GlobalSkillManager.Get(skillId), unit, this, isLeftOfTheTarget);
        float knockback = GlobalSkillManager.Get(skillId).knockback / KnockbackResistance;

        if (!skill.isBenefic)
        {
            // A null connectionToClient means no client owns the unit, so the server plays the
            // damage effects itself. Otherwise the owner is told through RpcKnockback.
            if (connectionToClient == null)
            {
                if (!shouldHaveDespawner)
                {
                    PlayDamageAnimation();
                }

                // Knockback of 0.01 or less counts as none.
                if (knockback > 0.01f)
                {
                    AppKnockback(isLeftOfTheTarget ? Vector2.right : Vector2.left, knockback);
                }
            }
            else
            {
                if (knockback > 0.01f)
                {
                    RpcKnockback(isLeftOfTheTarget ? Vector2.right : Vector2.left, knockback);
                }
            }
        }

        float armor = 0;

        if (skill.isMagic)
        {
            armor = this.magicArmor;
        }
        else
        {
            armor = this.armor;
        }

        // Each 5 points of armor removes 1 damage. Damage 30 against armor 40 leaves 22, and armor
        // 200 gives -10, which is clamped to 0, so armor never heals.
        var finalDmg = attack.finalDamage - (armor / 5);
        finalDmg = Mathf.Clamp(finalDmg, 0, Mathf.Infinity);
        currentHp -= finalDmg;

        // Every buff on the skill is added with the attacker as origin, for harmful and benefic
        // skills alike.
        for (int i = 0; i < attack.skill.buffs.Count; i++)
        {
            Dravirel.Buff.Scriptable.Buff buff = attack.skill.buffs[i];
            AddBuff(buff, unit,  false);
        }

        // OnMobTakeHit fires only for non-NPC units with a despawner, and only when there is real
        // knockback.
        if (!isNpc)
        {
            if (shouldHaveDespawner)
            {
                if (knockback > 0.01f)
                {
                    OnMobTakeHit?.Invoke();
                }
            }
        }

        RpcSendMobDamageEvent();
    }

    /// <summary>
    /// Clears immune only when an Immune component exists, the same condition under which it was
    /// set after a hit.
    /// </summary>
    public void StopImmune()
    {
        if (_immune != null)
        {
            immune = false;
            _immune.StopImmune();
        }
    }

    [ClientRpc]
    public void RpcKnockback(Vector2 direction, float power)
    {
        // Only the owning client reacts, and not while on a ladder.
        if (hasAuthority)
        {
            if (leaddering)
                return;

            PlayDamageAnimation();
            AppKnockback(direction, power);
        }
    }

    public void AppKnockback(Vector2 direction, float power)
    {

        // The second argument is 0.5 divided by resistance; at 1.5 that is about 0.333.
        _knockback.ApplyKnockback(direction, 0.5f / KnockbackResistance, power);
    }

    [ClientRpc]
    public void RpcTakeDmgEvent()
    {
        // The server already invoked OnTakeDamage in TakeDamageFromSomeone, so the host skips this
        // to avoid a second call.
        if (isServer)
            return;
        
        OnTakeDamage?.Invoke();
    }

    [ClientRpc]
    public void RpcOnHitNetwork()
    {
        OnHitNetwork?.Invoke(hasAuthority);
    }

    /// <summary>
    /// Only the owner has an animator reference, but every client raises OnDeadNetwork with its own
    /// authority flag.
    /// </summary>
    [ClientRpc]
    public void RpcOnDeadNetwork()
    {
        if (hasAuthority)
        {
            _animator.SetBool("Death", true);
        }

        OnDeadNetwork?.Invoke(hasAuthority);
    }

    /// <summary>
    /// Any client call goes through the server. An unknown ID finds no buff and is ignored.
    /// </summary>
    public void ApplyItemBuff(string buffid)
    {
        CmdApplyItemBuff(buffid);
    }

    [Command]
    public void CmdApplyItemBuff(string buffid)
    {
        Dravirel.Buff.Scriptable.Buff buff = GlobalBuffManager.Get(buffid);

        if (buff != null)
            AddBuff(buff);
    }

    public void RemoveBuff(string buffid)
    {
        CmdRemoveBuff(buffid);
    }

    /// <summary>
    /// Affects only the first buff with that ID. It stays in the buffs list, since only BuffRoutine
    /// and PlaceSingle drop entries.
    /// </summary>
    [Command]
    public void CmdRemoveBuff(string buffid)
    {
        var buff = buffs.FirstOrDefault(c => c.data.ID.Equals(buffid));
        
        if (buff != null)
        {
            buff.expireDate = 0;
            buff.Remove();
        }
    }

    /// <summary>
    /// Each buff gets expireDate 0 and a Remove call; list entries stay until BuffRoutine drops
    /// them.
    /// </summary>
    [Server]
    public void RemoveAllBuffs()
    {
        foreach (var buff in buffs)
        {
            buff.expireDate = 0;
            buff.Remove();
        }
    }

    public void ResetStates()
    {
        SetAnvil(false);
        SetCooking(false);
        SetEnchanting(false);
        SetFarm(false);
        SetFurnace(false);
        SetMill(false);
        SetStore(false);
        SetStorage(false);
        SetBuyGate(false);
        SetBuyGate2(false);
        SetPortal(false);
        SetAlchemy(false);
    }

    public void SetStore(bool b)
    {
        storeArea = b;
    }

    public void SetStorage(bool b)
    {
        storageArea = b;
    }

    public void SetMill(bool b)
    {
        millArea = b;
    }

    public void SetAnvil(bool b)
    {
        anvilArea = b;
    }

    public void SetFurnace(bool b)
    {
        furnaceArea = b;
    }

    public void SetCooking(bool b)
    {
        cookingArea = b;
    }

    public void SetAlchemy(bool b)
    {
        alchemyArea = b;
    }

    public void SetFarm(bool b)
    {
        farmArea = b;
    }

    public void SetBuyGate(bool b)
    {
        buyGateArea = b;
    }

    public void SetBuyGate2(bool b)
    {
        buyGateArea2 = b;
    }

    public void SetPortal(bool b)
    {
        portalArea = b;
    }

    public void SetEnchanting(bool b)
    {
        enchantingArea = b;
    }

    /// <summary>
    /// Immune is a SyncVar, so the server's change reaches every client.
    /// </summary>
    public void RequestImmunity()
    {
        CmdRequestImmunity();
    }

    public void RequestNonImmunity()
    {
        CmdRequestNonImmunity();
    }

    [Command]
    public void CmdRequestImmunity()
    {
        immune = true;
    }

    [Command]
    public void CmdRequestNonImmunity()
    {
        immune = false;
    }


    /// <summary>
    /// Subtracts the given amount, so a negative value adds mana. ClampStats brings the result back
    /// into 0..mana on the next server frame.
    /// </summary>
    [Command]
    public void CmdManaChange(float value)
    {
        currentMana -= value;
    }

    public void RequestStun()
    {
        CmdRequestStun();
    }

    [Command]
    public void CmdRequestStun()
    {
        paralized = true;
    }

    public void RequestNonStun()
    {
        CmdRequestNonStun();
    }

    [Command]
    public void CmdRequestNonStun()
    {
        paralized = false;
    }

    /// <summary>
    /// Only the owner sends the request. The server then interacts with the scene object tagged
    /// Gate or Gate2.
    /// </summary>
    public void InteractWithGate(bool isGate2)
    {
        if (hasAuthority)
        {
            CmdGate(isGate2);
        }
    }

    [Command]
    void CmdGate(bool isGate2)
    {
        if (isGate2)
        {
            GameObject.FindGameObjectWithTag("Gate2").GetComponent<GateScript>().Interact();
        }
        else
        {
            GameObject.FindGameObjectWithTag("Gate").GetComponent<GateScript>().Interact();
        }
    }
    
    /// <summary>
    /// isRight picks which gate NPC's GateBuilder receives the chosen type.
    /// </summary>
    public void BuildGate(GateType tp, bool isRight)
    {
        CmdBuildGate(tp, isRight);
    }
    
    [Command]
    public void CmdBuildGate(GateType tp, bool isRight)
    {
        if (isRight)
        {
            AccessUtility.GateNpcRight.GetComponent<GateBuilder>().ChooseGate(tp);
        }
        else
        {
            AccessUtility.GateNpcLeft.GetComponent<GateBuilder>().ChooseGate(tp);
        }
    }

    public void EquipItem(ItemEntityNetwork item)
    {
        CmdEquip(item);
    }

    public void UnequipItem(ItemEntityNetwork item)
    {
        CmdUnequip(item);
    }

    /// <summary>
    /// Maximum values change but current ones do not. Equipping +50 HP at 100/100 gives 150 max
    /// with 100 current. CmdUnequip with the same item values reverses each line exactly, and
    /// ClampStats then cuts currentHp to the new maximum.
    /// </summary>
    [Command]
    public void CmdEquip(ItemEntityNetwork item)
    {
        hp += item.hp;
        mana += item.mana;
        armor += item.armor;
        magicArmor += item.magicArmor;
        physicAttack += item.physicAttack;
        magicAttack += item.magicAttack;
        attackSpeed += item.attackSpeed / 100f;
        critical += item.critical;
        cooldownRate += item.cooldownReduction;
        moveSpeed += item.moveSpeed;
        fishingPower += item.fishingPower;
        gatheringPower += item.gatheringPower;
    }

    [Command]
    public void CmdUnequip(ItemEntityNetwork item)
    {
        hp -= item.hp;
        mana -= item.mana;
        armor -= item.armor;
        magicArmor -= item.magicArmor;
        physicAttack -= item.physicAttack;
        magicAttack -= item.magicAttack;
        attackSpeed -= item.attackSpeed / 100f;
        critical -= item.critical;
        cooldownRate -= item.cooldownReduction;
        moveSpeed -= item.moveSpeed;
        fishingPower -= item.fishingPower;
        gatheringPower -= item.gatheringPower;
    }

    /// <summary>
    /// These mob events always pass true.
    /// </summary>
    [ClientRpc]
    public void RpcSendMobDamageEvent()
    {
        OnMobTakeDamage?.Invoke(true);
    }

    [ClientRpc]
    public void RpcSendMobDeadEvent()
    {
        OnMobDead?.Invoke(true);
    }

    [ClientRpc]
    public void RpcSendMobAggroEvent()
    {
        OnMobAggro?.Invoke(true);
    }

    /// <summary>
    /// Must be called on the server, since it sends a ClientRpc to every client.
    /// </summary>
    public void CallMobAggroEvent()
    {
        RpcSendMobAggroEvent();
    }
}
