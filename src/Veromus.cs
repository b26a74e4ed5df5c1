/*
 * Runs a two-phase boss fight over the network: the server alone picks and runs skills in Update,
 * and ClientRpc methods spawn pooled areas, projectiles and effects on every client. Skills are
 * MEC coroutines that set casting, restart their own cooldown timer and the shared global
 * cooldown, and hand back to Update when they clear casting. Update picks the first ready skill in
 * a fixed order; in phase one the choice depends on which station currentPosition names, and
 * Punishment moves the boss between stations. When health falls below 12, the Transformation
 * coroutine switches to the phase-two rotation. When the player sensor is empty, Restart kills
 * every stored coroutine handle and resets the fight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using DG.Tweening;
using Lean.Pool;
using MEC;
using Mirror;
using Dravirel;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Misc;
using Dravirel.RPG.Talents;
using Dravirel.Rooms.Dungeons;
using SensorToolkit;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Four stations the boss stands at; the values key both the movement map and the table of scene
/// transforms.
/// </summary>
public enum PunishmentDirection
{
    Left = 0,
    Right = 1,
    TopRight = 2,
    TopLeft = 3
}


public class Veromus : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance that woke, so only one boss per scene is expected.
    /// </summary>
    public static Veromus Instance;

    /// <summary>
    /// Legal Punishment moves from each station. The bool marks a diagonal move, which drives both
    /// the animation and whether bombs or mines are dropped. From a side station the boss may cross
    /// horizontally or climb to the opposite top corner, and from a top corner it can only come
    /// down to the opposite side, so it never stays at the top for two moves in a row.
    /// </summary>
    private readonly Dictionary<PunishmentDirection, Tuple<PunishmentDirection, bool>[]> punishmentMap = new Dictionary<PunishmentDirection, Tuple<PunishmentDirection, bool>[]>
    {
        {PunishmentDirection.Left, new[]{ new Tuple<PunishmentDirection, bool>(PunishmentDirection.Right, false), new Tuple<PunishmentDirection, bool>(PunishmentDirection.TopRight,true) }},
        {PunishmentDirection.Right, new[]{ new Tuple<PunishmentDirection, bool>(PunishmentDirection.Left, false), new Tuple<PunishmentDirection, bool>(PunishmentDirection.TopLeft,true) }},
        {PunishmentDirection.TopRight, new[]{ new Tuple<PunishmentDirection, bool>(PunishmentDirection.Left, false) }},
        {PunishmentDirection.TopLeft, new[]{ new Tuple<PunishmentDirection, bool>(PunishmentDirection.Right, false) }},
    };

    /// <summary>
    /// Filled in Awake from scene tags, so Punishment can turn a chosen direction into a world
    /// position.
    /// </summary>
    private Dictionary<PunishmentDirection, Transform> PunishmentPoints = new Dictionary<PunishmentDirection, Transform>();
    private Transform TopLeft;
    private Transform TopRight;
    private Transform Left;
    private Transform Right;
    private Transform Center;
    private Transform PurgePosition;
    private Dictionary<PunishmentDirection, Transform> SkillsReferencePoints = new Dictionary<PunishmentDirection, Transform>();
    
    
    
    private PXFeedbackPlayer _feedbackPlayer;
    private Transform _roomCenter;

    private List<Transform> _razielDomePoints;
    private Animator _animator;
    /// <summary>
    /// Each skill has its own timer. The global timer is also restarted by every skill, so Update
    /// waits for both before it starts the next skill.
    /// </summary>
    private PXTimer _globalCooldown = new PXTimer();
    private PXTimer _penitenceCooldown = new PXTimer();
    private PXTimer _innocenceCooldown = new PXTimer();
    private PXTimer _razielCooldown = new PXTimer();
    private PXTimer _punishmentCooldown = new PXTimer();
    private PXTimer _purgeCooldown = new PXTimer();
    private PXTimer _shawdowRecovery = new PXTimer();
    private PXTimer _pagodeCooldown = new PXTimer();
    private PXTimer _purgatory = new PXTimer();

    public float globalCooldown = 3f;

    [Header("Penitence")]
    public string OnStartCastPenitenceFeedback;
    public string OnEachProjectilePenitenceSpawnsFeedback;
    public string OnEndCastPenitenceFeedback;
    public float penitenceCooldown = 5f;
    public GameObject penitenceProjectile;
    public string penitenceAnimationName = "Skill1";
    public string phase2PenitenceAnimationName = "Skill2";

    public float delayToStartCastPenitence = 1f;
    public float penitenceAnimationTime = 2f;
    public int penitenceProjectileNumber = 5;
    public int phase2PenitenceProjectileNumber = 10;
    public List<Transform> penitenceCastPoints;
    
    public Vector2 penitenceProjectileSpeed;
    public float penitenceTimeBetweenProjectiles;
    public float phase2PenitenceTimeBetweenProjectile;
    
    [Header("Innocence's Lament")]
    public string OnStartCastInnocenceFeedback;
    public string OnEndCastInnocenceFeedback;
    public string OnCastWaveFeedback;
    public GameObject inocenceAOE;
    public float innocencesLamentCooldown = 50f;
    public string InnocenceAnimationName = "Skill2";
    public float animationTime = 2f;
    public float delayToStartWavering = 1.2f;
    public int innocenceWaveAmount = 4;
    public List<Transform> primaryPoints;
    public List<Transform> secondaryPoints;
    public float cooldownToShootWave = 5f;
    
    [Header("Raziel Tears")]
    public string OnStartCastRazielFeedback;
    public string OnEndCastRazielFeedback;
    public string razielAnimationName;
    public GameObject razielAOE;
    public GameObject razielDome;
    public float razielCooldown = 30f;
    public float timeCastingRaziel = 5f;
    public float delayToSpawnAreas = 1f;

    public float domeTimeAlive = 5f;
    
    [Header("Punishment")]
    public float punishmentCooldown = 5f;
    public PunishmentDirection currentPosition = PunishmentDirection.Right;
    public string startPunishmentFeedback;
    public float delayToStartMove;
    public string horizontalAnimation;
    public string diagonalAnimation;
    public string endPunishmentFeedback;
    public float timeToMoveToAPoint = 5f;

    public GameObject bombardBullet;
    public float bombardSpeed = -350;
    public float delayBetweenBombard = 1f;
    public Transform bombardCastPosition;
    public float delayToStartBombarding = 1;
    public GameObject mine;
    public float mineTimeAlive;
    
    [Header("Purge")]
    public GameObject purgeAOE;
    public float purgeY;
    public string startPurgeFeedback;
    public string purgeAnimation;
    public float purgeCooldown = 1f;
    public string endPurgeFeedback;
    public float delayToStartCastPurge;
    public float timeCastingPurge;
    
    [Header("Shadow Recovery")]
    public GameObject soulHealer;
    public RangeSensor2D shadowRecoverySoulSensor;
    public int soulAmount = 5;
    /// <summary>
    /// Sized so that absorbing soulAmount souls heals about the full maximum: with Max 1000 and
    /// soulAmount 5, each soul heals 200.
    /// </summary>
    public float HealAmount => _health.Max / soulAmount;
    private EnemyHealth _health;
    public string AbsorbSoulFeedback;

    public string shadowRecoveryStartCastFeedback;
    public string shadowRecoveryEndCastFeedback;
    public float timeCastingShadowRecovery = 0;


    public float delayToStartCastShadowRecovery = 0;
    public float shadowRecoveryCooldown = 0;
    public string shadowRecoveryAnimationName;
    
    public float soulSpawnOffset = 0.8f;
    public float delayBetweenSoulSpawn = 0.5f;
    public List<Transform> soulsA;
    public GameObject consumeImpact;

    #region Generate Random Sequence
    [ContextMenu("Randomize")]
    public void GenerateSequence()
    {
        // Fills the array with 0..n-1 so that after shuffling each value is a distinct angle index
        // for SpawnBulletInAngles.
        int[] s = new int[pagodeBulletAmount];

        for (int i = 0; i < s.Length; i++)
            s[i] = i;

        // Uses twice as many random swaps as there are bullets; for 15 bullets that is 30 swaps.
        sequence = Randomize(s, pagodeBulletAmount * 2);
    }
    #endregion
    
    [Header("Purgatory")]
    public string absorbHeroSoulFeedback;
    public GameObject heroSoul;
    public RangeSensor2D heroSensor;
    public RangeSensor2D heroSoulSensor;
    public float damage;
    public GameObject damageParticle;
    public string purgatoryStartCastFeedback;
    public string purgatoryEndCastFeedback;
    public float timeCastingPurgatory = 0;


    public float delayToStartCastPurgatory = 0;
    public float purgatoryCooldown = 0;
    public string purgatoryAnimationName;
    public int currentSoulAmount = 1;
    
    [Header("Pagode")]
    public string pagodeAnimation;
    public string startPagodeFeedback;
    public string endPagodeFeedback;

    public float pagodeCooldown = 20;
    

    public float delayToStartCastPagode = 1;
    public int pagodeBulletAmount = 15;
    public float pagodeDelayBetweenBullet = 15;
    public int pagodeBulletSpeed = 15;
    public int pagodeBulletDuration = 15;
    public GameObject pagodeBulletPrefab;
    public int[] sequence;
    public Transform castPoint;
    /// <summary>
    /// The phase-two stations sit phase2YOffset above the phase-one ones, and Transformation and
    /// Pagode tween to these raised points.
    /// </summary>
    public Vector3 RightPhase2 => new Vector2(Right.position.x, Right.position.y + phase2YOffset);
    public Vector3 CenterPhase2 => new Vector2(Center.position.x, Center.position.y + phase2YOffset);
    public float timeToMoveCenter = 0;


    public float timeToMoveBack = 0;


    public float timeToMoveToRight = 3f;
    
    public float phase2YOffset = 1.35f;
    [Header("Transformation")]
    public string startTransformationFeedback;
    public float delayToMoveIfNeeded = 0;
    
    /// <summary>
    /// Update starts no new skill while this is true. Several skills clear it before their
    /// projectiles or waves finish, so later shots keep firing while the next skill starts.
    /// </summary>
    public bool casting = false;

    [ClientRpc]
    public void RpcSpawnConsumeImpact(Vector2 position)
    {
        GameObject obj = LeanPool.Spawn(consumeImpact, position, Quaternion.identity);
        obj.GetComponent<ImpactFX>().Play();
    }

    /// <summary>
    /// Resolves every station and spawn point by tag. A missing tag makes FindGameObjectWithTag
    /// return null and the .transform access throw, so the scene must hold each tagged object.
    /// </summary>
    public void Awake()
    {
        Instance = this;
        activeState = true;
        TopLeft = GameObject.FindGameObjectWithTag("VE_TopLeft").transform;
        TopRight =GameObject.FindGameObjectWithTag("VE_TopRight").transform;
        Left = GameObject.FindGameObjectWithTag("VE_Left").transform;
        Right = GameObject.FindGameObjectWithTag("VE_Right").transform;
        Center = GameObject.FindGameObjectWithTag("VE_Center").transform;
        _collider2D = GetComponent<Collider2D>();
            
        _feedbackPlayer = GetComponent<PXFeedbackPlayer>();
        _roomCenter = GameObject.FindGameObjectWithTag("VE_RazielPosition").transform;
        _animator = GetComponent<Animator>();
        _razielDomePoints = GameObject.FindGameObjectsWithTag("VE_RazielDomePoints").Select(g => g.transform)
            .ToList();

        primaryPoints = GameObject.FindGameObjectsWithTag("VE_IL_A").Select(g => g.transform).ToList();
        secondaryPoints = GameObject.FindGameObjectsWithTag("VE_IL_B").Select(g => g.transform).ToList();
        PurgePosition = GameObject.FindGameObjectWithTag("VE_Purge").transform;
        soulsA =  GameObject.FindGameObjectsWithTag("VE_Souls_A").Select(g => g.transform).ToList();
        purgatoryPoint = GameObject.FindGameObjectWithTag("PurgatoryPoint").transform;

        PunishmentPoints = new Dictionary<PunishmentDirection, Transform>()
        {
            { PunishmentDirection.TopLeft, TopLeft },
            { PunishmentDirection.TopRight, TopRight },
            { PunishmentDirection.Left, Left },
            { PunishmentDirection.Right, Right },
        };

        // Maps each side station to the top corner opposite it.
        SkillsReferencePoints = new Dictionary<PunishmentDirection, Transform>()
        {
            { PunishmentDirection.Left, TopRight },
            { PunishmentDirection.Right, TopLeft },
        };
    }

    /// <summary>
    /// Start runs after Awake, so Right is already resolved when the boss is placed there.
    /// </summary>
    private void Start()
    {
        transform.position = Right.position;
        _health = GetComponent<EnemyHealth>();
        // The sensors report arriving soul objects; both handlers return at once on clients, so
        // only the server heals or deals damage.
        shadowRecoverySoulSensor.OnDetected.AddListener(OnSoulHitSensor);
        heroSoulSensor.OnDetected.AddListener(OnHeroSoulDetected);
        // Starting every timer here means no skill fires on the first frame; each skill waits out
        // its full cooldown first.
        _globalCooldown.StartTimer(globalCooldown);
        _penitenceCooldown.StartTimer(penitenceCooldown);
        _innocenceCooldown.StartTimer(innocencesLamentCooldown);
        _razielCooldown.StartTimer(razielCooldown);
        _punishmentCooldown.StartTimer(punishmentCooldown);
        _purgeCooldown.StartTimer(purgeCooldown);
        _shawdowRecovery.StartTimer(shadowRecoveryCooldown);
        _pagodeCooldown.StartTimer(pagodeCooldown);
        _purgatory.StartTimer(purgatoryCooldown);
        // Death handling is hooked only on the server, because it ends the dungeon and changes
        // keys.
        if (isServer)
            _health.OnDeath += HealthOnOnDeath;

        // Grace period: Update does not check for an empty player sensor until this runs out,
        // which gives heroes time to enter range.
        _intervalForStartLookingForPlayers.StartTimer(5f, false);
    }

    public bool onRestartState;
    public bool activeState;
    private PXTimer _intervalForStartLookingForPlayers = new PXTimer();
    
    /// <summary>
    /// Resets the fight when no players are in range: refills health, clears every skill animation
    /// bool, puts the boss back at Right and kills every stored skill coroutine. It does nothing
    /// while the transformation is playing.
    /// </summary>
    private void Restart()
    {
        if (!transforming)
        {
            if (!onRestartState)
            {
                // Only the first call of a reset sets these flags; Update keeps calling Restart
                // each frame while the sensor stays empty.
                onRestartState = true;
                activeState = false;
            }

            _animator.SetBool("Fase2",false);
            _animator.Play("Veromus_Idle1");
            // Heals by a very large amount so that any damage taken is undone.
            _health.AddHP(100_000_000);
            transforming = false;
            isInPhaseTwo = false;
            Timing.KillCoroutines(
                "Transformation"
            );
            
            // Position and currentPosition go back to Right together, because skill choice in
            // Update and facing in Face read currentPosition.
            transform.position = Right.position.To2D();
            
            _globalCooldown.StartTimer(globalCooldown);
            _animator.SetBool(diagonalAnimation, false);
            _animator.SetBool(horizontalAnimation, false);
            _animator.SetBool(pagodeAnimation,false);
            _animator.SetBool(purgeAnimation, false);
            _animator.SetBool(penitenceAnimationName, false);
            _animator.SetBool(purgatoryAnimationName, false);
            _animator.SetBool(razielAnimationName, false);
            _animator.SetBool(InnocenceAnimationName,false);
            _animator.SetBool(phase2PenitenceAnimationName, false);
            _animator.SetBool(shadowRecoveryAnimationName, false);
            casting = false;
            currentPosition = PunishmentDirection.Right;
    
            // The killed handles include the bombard loop, which has no end of its own and must be
            // stopped apart from Punishment.
            Timing.KillCoroutines(
                ilRoutine,
                shadowRecoveryRoutine,
                purgatoryRoutine,
                pagodeRoutine,
                punishmentRoutine,
                purgeRoutine,
                razielRoutine,
                penitenceRoutine,
                punishmentBombard
                
            );
        }
    }

    private void Return()
    {
        if (onRestartState)
        {
            onRestartState = false;
            activeState = true;
        }
    }
    
    /// <summary>
    /// Each hero soul that reaches heroSoulSensor makes one hit on every hero in heroSensor, and
    /// then the soul is removed from the network.
    /// </summary>
    private void OnHeroSoulDetected(GameObject soul, Sensor sensor)
    {
        if (!isServer)
            return;
        
        _feedbackPlayer.PlayFeedback(absorbHeroSoulFeedback);
        DealDamageToHeroes();
        NetworkServer.Destroy(soul);
    }

    private void DealDamageToHeroes()
    {
        foreach (var hero in heroSensor.DetectedObjects)
        {
            var health = hero.GetComponent<Health>();
            if (health != null)
            {
                // The damage is split over the heroes counted when Purgatory was cast. With damage
                // 300 and three heroes, each soul deals 100 to every hero in range, so a hero
                // takes 300 if all three souls arrive. The clamp keeps a cast made with no heroes
                // from dividing by zero.
                health.RpcDamage(damage / Mathf.Clamp(currentSoulAmount, 1, 9999), DamageType.Magic);
                RpcShowPurgatoryFX(health.transform.position.To2D());
            }
        }
    }
    
    [ClientRpc]
    public void RpcShowPurgatoryFX(Vector3 position)
    {
        GameObject obj = LeanPool.Spawn(damageParticle, position, Quaternion.identity);
        obj.GetComponent<ImpactFX>().Play();
    }

    
    /// <summary>
    /// Server-only death handler. It plays the client death effects, awards mythic rewards when the
    /// current cluster is mythic, and then ends the dungeon in every case.
    /// </summary>
    private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
    {
        RpcDeathFX();
        try
        {
            if (RoomClusterManager.Instance.currentCluster != null && RoomClusterManager.Instance.currentCluster.IsMythic)
            {
                // The achievement call has its own catch, so a failure there still lets the key
                // increases and EndDungeon run.
                try
                {
                    InvasionManager.Instance.KillBossOnMythicAchievement("the_purging_of_noyah");
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                string key = RoomClusterManager.Instance.currentCluster.id;
                int times = RoomClusterManager.Instance.ShouldIncreaseKeyTimes();
                // When times is nonzero the key goes up once here and times more in the loop, so
                // times 2 gives three increases.
                if (times != 0)
                    RoomClusterManager.Instance.IncreaseKey(key);
                
                for(int i = 0; i < times; i++)
                    RoomClusterManager.Instance.IncreaseKey(key);
                    
            } 
            
            // The outer catch logs errors from this block, so a failing cluster lookup is logged
            // instead of thrown out of the death event.
            RoomClusterManager.Instance.EndDungeon();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    
    [ClientRpc]
    public void RpcDeathFX()
    {
        try
        {
            MessageDispatcher.SendMessage("VeromusStop");
        }
        catch (Exception e)
        {

        }

        if (NoyahSave.Instance != null)
        { 
            NoyahSave.Instance.achievementStats.killVerommus = true;
        }
        
        if (deathFeedbackPrefab != null)
        {
            GameObject fb = Instantiate(deathFeedbackPrefab, transform.position, Quaternion.identity);
            Destroy(fb, 5f);
            fb.GetComponent<MoreMountains.Feedbacks.MMFeedbacks>().PlayFeedbacks();    
        }

        if (NoyahSave.Instance != null)
        {
            NoyahSave.Instance.PlayCredits();
        }
    }
    
    /// <summary>
    /// Runs on every instance. The first part keeps local objects in place, and everything past the
    /// isServer check is the server's skill scheduler.
    /// </summary>
    private void Update()
    {
        // The collider is off for exactly as long as the transformation plays.
        _collider2D.enabled = transforming == false;
        // The purgatory sensor and portal are reparented to purgatoryPoint and reset to its origin
        // every frame, so they stay on that point whatever they were attached to.
        heroSoulSensor.gameObject.transform.parent = purgatoryPoint;
        heroSoulSensor.gameObject.transform.localPosition = Vector3.zero;
        purgatoryPortal.gameObject.transform.parent = purgatoryPoint;
        purgatoryPortal.gameObject.transform.localPosition = Vector3.zero;

        if (!isServer) return;

        // Checked only after the start-up grace timer. While no player is detected, Restart runs
        // every frame and the scheduler is skipped.
        if (player != null && _intervalForStartLookingForPlayers.Waiting == false && player.DetectedObjects.Count < 1)
        {
            Restart();
            return;
        }
        
        // This test comes before the casting check, so the transformation can start while a
        // phase-one skill coroutine is still running; that coroutine is not stopped here.
        if (_health.Normalized < 12 && !isInPhaseTwo && !transforming)
        {
            transforming = true;
            isInPhaseTwo = true;
            Timing.RunCoroutine(Transformation());
        }

        // Keeps topping up health during the transformation, so damage taken then is undone.
        if (transforming && isInPhaseTwo)
        {
            _health.AddHP(100_000_000);
        }
            
        // Only the server reaches this call, so facing is set from currentPosition on the server
        // side.
        Face();
        
        
        
        if (transforming)
        {
            return;
        }
        
        if (casting)
            return;
        

        
        if (!isInPhaseTwo)
        {
            // At a side station, skills go by priority: Raziel, then Innocence's Lament, then
            // Purge, then Penitence, then Punishment. The first ready one wins, and only after the
            // global cooldown ends.
            if (currentPosition == PunishmentDirection.Right || currentPosition == PunishmentDirection.Left)
            {
                if (!_globalCooldown.Waiting)
                {
                    if (!_razielCooldown.Waiting)
                        razielRoutine = Timing.RunCoroutine(Raziel());

                    else if (!_innocenceCooldown.Waiting && !_purgeLamentCooldown.Waiting)
                        ilRoutine = Timing.RunCoroutine(InnocencesLament());


                    else if (!_purgeCooldown.Waiting && !_purgeLamentCooldown.Waiting)
                        purgeRoutine = Timing.RunCoroutine(Purge());

                    else if (!_penitenceCooldown.Waiting)
                        penitenceRoutine = Timing.RunCoroutine(Penitence());

                    else if (!_punishmentCooldown.Waiting)
                        punishmentRoutine = Timing.RunCoroutine(Punishment());
                }

                return;
            }

            // At a top corner the only skill is Punishment, and it ignores the global cooldown, so
            // the boss comes back down as soon as the Punishment timer allows.
            if (!_punishmentCooldown.Waiting)
                punishmentRoutine = Timing.RunCoroutine(Punishment());
        }
        else
        {
            // Phase two goes by its own order: Pagode, Purgatory, Shadow Recovery, Innocence's
            // Lament, Penitence. There is no station check and no lockout between skills.
            if (!_globalCooldown.Waiting)
            {
                if (!_pagodeCooldown.Waiting)
                    pagodeRoutine = Timing.RunCoroutine(Pagode());

                
                else if (!_purgatory.Waiting)
                    purgatoryRoutine = Timing.RunCoroutine(Purgatory());

                
                else if (!_shawdowRecovery.Waiting)
                    shadowRecoveryRoutine = Timing.RunCoroutine(ShadowRecovery());
                
                else if (!_innocenceCooldown.Waiting)
                    ilRoutine = Timing.RunCoroutine(InnocencesLament());
                
                
                else if (!_penitenceCooldown.Waiting)
                    penitenceRoutine = Timing.RunCoroutine(Penitence());
            }
        }
    }

    /// <summary>
    /// Set together with isInPhaseTwo by Update before Transformation runs. It blocks Restart and
    /// skill selection, and it disables the collider.
    /// </summary>
    public bool transforming = false;
    
    /// <summary>
    /// Range sensor whose empty detection list triggers Restart.
    /// </summary>
    public RangeSensor2D player;
    /// <summary>
    /// Plays the move into phase two. The boss tweens to Center, holds there for a fixed 5 seconds,
    /// then tweens to the raised right station, which becomes its new base. The skill scheduler
    /// stays blocked until transforming is cleared at the end.
    /// </summary>
    private IEnumerator<float> Transformation()
    {
        RpcVeromusStopMusic();
        transforming = true;
        _feedbackPlayer.PlayFeedback(startTransformationFeedback);
        _animator.SetTrigger("Transform");
        isInPhaseTwo = true;
        _animator.SetBool("Fase2",isInPhaseTwo);
        
        yield return Timing.WaitForSeconds(delayToMoveIfNeeded);
        
        // The move to Center uses timeToMoveToRight as its duration, the same value as the later
        // move back to the right.
        transform.DOMove(Center.position, timeToMoveToRight);

        yield return Timing.WaitForSeconds(5f);
        
        transform.DOMove(RightPhase2, timeToMoveToRight);
        
        yield return Timing.WaitForSeconds(timeToMoveToRight);

        currentPosition = PunishmentDirection.Right;
        
        // Called with no argument, so the first phase-two skill waits the phase-one global
        // cooldown.
        SetGlobalCooldown();
        
        transforming = false;
        
        RpcVeromusPlayMusic();
    }

    [ClientRpc]
    private void RpcVeromusStopMusic()
    {
        try
        {
            MessageDispatcher.SendMessage("VeromusStop");
        }
        catch (Exception e)
        {

        }
    }

    [ClientRpc]
    private void RpcVeromusPlayMusic()
    {
        try
        {
            MessageDispatcher.SendMessage("VeromusPlay");
        }
        catch (Exception e)
        {
            
        }
    }
    
    #region Soul Mechanic

    /// <summary>
    /// Server-only: each healing soul that enters the sensor heals HealAmount, shows the impact on
    /// clients and is removed from the network.
    /// </summary>
    private void OnSoulHitSensor(GameObject soul, Sensor sensor)
    {
        if (!isServer)
            return;
        _health.AddHP(HealAmount);
        _feedbackPlayer.PlayFeedback(AbsorbSoulFeedback);
        RpcSpawnConsumeImpact(soul.transform.position);
        NetworkServer.Destroy(soul);
    }

    #endregion

    #region Raziel

    /// <summary>
    /// The cast length is set by a timer started before the spawn delay, so with timeCastingRaziel
    /// 5 and delayToSpawnAreas 1 the areas appear at 1 second and the cast ends at 5.
    /// </summary>
    public IEnumerator<float> Raziel()
    {
        casting = true;
        
        _feedbackPlayer.PlayFeedback(OnStartCastRazielFeedback);
        _animator.SetBool(razielAnimationName, true);
        SetGlobalCooldown();


        _razielCooldown.ClearTimer();
        _razielCooldown.StartTimer(razielCooldown, false);

        PXTimer _timer = new PXTimer();

        _timer.StartTimer(timeCastingRaziel, false);
        
        yield return Timing.WaitForSeconds(delayToSpawnAreas);
        // The dome point is picked at random on the server and sent in the RPC, so every client
        // places the dome at the same spot.
        RpcSpawnRaziel(_razielDomePoints[PXDice.Range(0, _razielDomePoints.Count)].position.To2D());
        
        while (_timer.Waiting)
        {
            yield return 0f;
        }
        
        _feedbackPlayer.PlayFeedback(OnEndCastRazielFeedback);
        _animator.SetBool(razielAnimationName, false);
        casting = false;
        // When a skill ends in phase two, the start-of-cast global cooldown is replaced by
        // phase2GCD.
        if (isInPhaseTwo)
            SetGlobalCooldown(true);

    }
    

    [ClientRpc]
    public void RpcSpawnRaziel(Vector2 domePosition)
    {
        SpawnRazielAreas(domePosition);
    }
    
    /// <summary>
    /// Runs on each client. It spawns the room-wide damage area at the room center, gives its
    /// HurtDamager this boss's stats, and returns the dome to the pool after domeTimeAlive.
    /// </summary>
    public void SpawnRazielAreas(Vector2 domePosition)
    {
        var razielAreas = LeanPool.Spawn(razielAOE, _roomCenter.position.To2D(), Quaternion.identity);
        razielAreas.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();


        var mobAOE = razielAreas.GetComponent<MobAOE>();

        if (mobAOE != null)
        {
            // Init is called before Cast on each pooled area, so it is set up again every time it
            // is reused.
            mobAOE.Init();
            mobAOE.Cast();
        }
        
        var dome = LeanPool.Spawn(razielDome, domePosition, Quaternion.identity);

        LeanPool.Despawn(dome, domeTimeAlive);
    }

    #endregion

    #region Innocence's Lament

    /// <summary>
    /// Shared 10-second lockout that Innocence's Lament and Purge both start; Update checks it only
    /// in phase one.
    /// </summary>
    private PXTimer _purgeLamentCooldown = new PXTimer();

    /// <summary>
    /// casting is cleared after delayToStartWavering, but the waves keep coming from this
    /// coroutine, so another skill can start while waves still fall. The global cooldown is set
    /// directly to 2 seconds rather than through SetGlobalCooldown.
    /// </summary>
    public IEnumerator<float> InnocencesLament()
    {
        _purgeLamentCooldown.StartTimer(10);
        casting = true;
        _feedbackPlayer.PlayFeedback(OnStartCastInnocenceFeedback);
        _animator.SetBool(InnocenceAnimationName, true);
        // Invoke is used so the animation ends after animationTime no matter when the waves
        // finish.
        Invoke(nameof(StopInocenceLamentAnimation), animationTime);
        _innocenceCooldown.ClearTimer();
        _innocenceCooldown.StartTimer(innocencesLamentCooldown, false);
        _globalCooldown.ClearTimer();
        _globalCooldown.StartTimer(2f, false);
        yield return Timing.WaitForSeconds(delayToStartWavering);
        _feedbackPlayer.PlayFeedback(OnEndCastInnocenceFeedback);
        casting = false;

        for (int i = 0; i < innocenceWaveAmount; i++)
        {
            // Even waves use the primary points and odd waves the secondary ones, so four waves go
            // A, B, A, B.
            CastInnocenceWave(i % 2 == 0);
            _feedbackPlayer.PlayFeedback(OnCastWaveFeedback);
            yield return Timing.WaitForSeconds(cooldownToShootWave);
        }

        if (isInPhaseTwo)
        SetGlobalCooldown(true);


    }

    private void StopInocenceLamentAnimation()
    {
        _animator.SetBool(InnocenceAnimationName,false);
    }

    public void CastInnocenceWave(bool usePrimary)
    {
        RpcCastInnocence(usePrimary);
    }
    
    [ClientRpc]
    public void RpcCastInnocence(bool usePrimary)
    {
        var points = usePrimary ? primaryPoints : secondaryPoints;

        foreach (var point in points)
        {
            SpawnInnocenceArea(point.position.To2D());
        }
    }

    public void SpawnInnocenceArea(Vector2 position)
    {
        var obj = LeanPool.Spawn(inocenceAOE, position, Quaternion.identity);

        obj.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();

        var mobAOE = obj.GetComponent<MobAOE>();

        if (mobAOE != null)
        {
            mobAOE.Init();
            mobAOE.Cast();
        }
    }


    #endregion
    
    #region Punishment

    /// <summary>
    /// Moves the boss to a random legal station from punishmentMap over timeToMoveToAPoint,
    /// dropping projectiles along the way. The bombard loop starts after delayToStartMove and is
    /// killed when the move ends.
    /// </summary>
    public IEnumerator<float> Punishment()
    {
        casting = true;
        _punishmentCooldown.StartTimer(punishmentCooldown);
        SetGlobalCooldown();
        var targets = punishmentMap[currentPosition];
        var chosenPosition = targets[PXDice.Range(0, targets.Length)];
        _feedbackPlayer.PlayFeedback(startPunishmentFeedback);
         
        _animator.SetBool(diagonalAnimation, false);
        _animator.SetBool(horizontalAnimation, false);
        
        // A move that starts at a top corner always uses the diagonal animation; from a side
        // station the chosen move's flag picks diagonal or horizontal.
        if (currentPosition == PunishmentDirection.TopLeft || currentPosition == PunishmentDirection.TopRight)
            _animator.SetBool(diagonalAnimation, true);
        else
            _animator.SetBool(chosenPosition.Item2 ? diagonalAnimation : horizontalAnimation, true);
        bool angleChanged = false;
        
        yield return Timing.WaitForSeconds(delayToStartMove);

        
        // Diagonal moves, including every move down from a top corner, drop falling bullets.
        // Horizontal moves lay mines. CancelWith ties the loop to this GameObject.
        punishmentBombard = Timing.RunCoroutine(PunishmentBombard(currentPosition == PunishmentDirection.TopLeft || currentPosition == PunishmentDirection.TopRight ||  chosenPosition.Item2).CancelWith(gameObject));
        
        if (chosenPosition.Item2)
        {
            // The body is tilted only when climbing from a side: +60 degrees from Left and -60
            // from Right. The tilt is removed 0.1 seconds after arrival.
            if (currentPosition == PunishmentDirection.Left || currentPosition == PunishmentDirection.Right)
            {
                angleChanged = true;
                if (currentPosition == PunishmentDirection.Left)
                    transform.rotation = Quaternion.Euler(0,0, 60);
                else
                {
                    transform.rotation = Quaternion.Euler(0,0, -60);
                }
            }
        }
        
        transform.DOMove(PunishmentPoints[chosenPosition.Item1].position, timeToMoveToAPoint);
        yield return Timing.WaitForSeconds(timeToMoveToAPoint);
        
        Timing.KillCoroutines(punishmentBombard);
        _animator.SetBool(diagonalAnimation, false);
        _animator.SetBool(horizontalAnimation, false);
        // The position is updated once the move ends, before Update may start the next skill
        // from it. A Restart during the move kills this coroutine and sets Right itself.
        currentPosition = chosenPosition.Item1;
        casting = false;
        yield return Timing.WaitForSeconds(0.1f);
        if (angleChanged)
            transform.rotation = Quaternion.Euler(0,0, 0);

        _feedbackPlayer.PlayFeedback(endPunishmentFeedback);
        

    }

    /// <summary>
    /// Loops forever on purpose: it only stops when Punishment or Restart kills its handle.
    /// </summary>
    public IEnumerator<float> PunishmentBombard(bool isDiagonalTarget)
    {
        yield return Timing.WaitForSeconds(delayToStartBombarding);
        while (true)
        {
            RpcShootBomb(!isDiagonalTarget);
            yield return Timing.WaitForSeconds(delayBetweenBombard);
        }
    }

    [ClientRpc]
    public void RpcShootBomb(bool isMine)
    {
        var obj = LeanPool.Spawn(isMine ? mine : bombardBullet, bombardCastPosition.position, Quaternion.identity);
        var controller = obj.GetComponent<ProjectileController>();
        if (isMine)
        {
            controller.timeAlive = mineTimeAlive;
        }
        obj.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
        controller.Shoot(new Vector2(0, isMine ? 0 : bombardSpeed));
        
    }

    #endregion

    
    #region Foward Projectiles
    /// <summary>
    /// Fires penitence projectiles in turn from each cast point. The points' positions and the
    /// station are read at the start of the cast, so later movement does not change them. casting
    /// is cleared once the animation ends, and the shots go on in the background.
    /// </summary>
    public IEnumerator<float> Penitence()
    {
        casting = true;
        _feedbackPlayer.PlayFeedback(OnStartCastPenitenceFeedback);
        _penitenceCooldown.ClearTimer();
        _penitenceCooldown.StartTimer(penitenceCooldown, false);
        SetGlobalCooldown();

        var origins = penitenceCastPoints.Select(p => p.position.To2D()).ToList();
        _animator.SetBool(isInPhaseTwo ? phase2PenitenceAnimationName : penitenceAnimationName, true);
        yield return Timing.WaitForSeconds(delayToStartCastPenitence);
        yield return Timing.WaitForSeconds(penitenceAnimationTime);
        // Both animation bools are cleared, whichever phase picked the animation.
        _animator.SetBool(penitenceAnimationName, false);
        _animator.SetBool(phase2PenitenceAnimationName, false);
        
        casting = false;
        
        int castedProjectiles = 0;
        var startPosition = currentPosition;
        
        // The inner check stops the round-robin once the limit is reached. With three points and
        // five projectiles, the shots come from points 0, 1, 2, 0, 1.
        while (castedProjectiles < (isInPhaseTwo ? phase2PenitenceProjectileNumber : penitenceProjectileNumber))
        {
            for (int i = 0; i < origins.Count; i++)
            {
                if (castedProjectiles < (isInPhaseTwo ? phase2PenitenceProjectileNumber : penitenceProjectileNumber))
                {
                    castedProjectiles++;
                    _feedbackPlayer.PlayFeedback(OnEachProjectilePenitenceSpawnsFeedback);
                    ShootPenitenceProjectile(origins[i],
                        new Vector2(
                            startPosition == PunishmentDirection.Left || startPosition == PunishmentDirection.TopLeft
                                ? penitenceProjectileSpeed.x
                                : -penitenceProjectileSpeed.x, penitenceProjectileSpeed.y));

            
                    yield return Timing.WaitForSeconds(isInPhaseTwo ? phase2PenitenceTimeBetweenProjectile : penitenceTimeBetweenProjectiles);
                }
            }

        }
        
        _feedbackPlayer.PlayFeedback(OnEndCastPenitenceFeedback);

    }
    

    public void ShootPenitenceProjectile(Vector2 position, Vector2 speed)
    {
        RpcShootPenitenceProjectile(position, speed);
    }

    /// <summary>
    /// ClearTimer then StartTimer replaces any running global cooldown. Phase two passes true and
    /// uses phase2GCD, which is 0 by default.
    /// </summary>
    private void SetGlobalCooldown(bool isPhase2 = false)
    {
        _globalCooldown.ClearTimer();
        _globalCooldown.StartTimer(isPhase2 ? phase2GCD : globalCooldown, false);
    }
    [ClientRpc]
    public void RpcShootPenitenceProjectile(Vector2 position, Vector2 speed)
    {
        var projectile = LeanPool.Spawn(penitenceProjectile, position, Quaternion.identity);
        var controller = projectile.GetComponent<ProjectileController>();
        projectile.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
        controller.Shoot(speed);
    }
    #endregion
    
    #region Purge

    private Transform purgatoryPoint;
    public GameObject purgatoryPortal;
    
    /// <summary>
    /// Same flow as the other area skills: it starts the shared lockout with Innocence's Lament,
    /// waits delayToStartCastPurge, spawns the purge area on clients at the fixed purge point, and
    /// holds casting for timeCastingPurge.
    /// </summary>
    public IEnumerator<float> Purge()
    {
        _purgeLamentCooldown.StartTimer(10, false);
        casting = true;
        _feedbackPlayer.PlayFeedback(startPurgeFeedback);
        _purgeCooldown.StartTimer(purgeCooldown);
        SetGlobalCooldown();
        _animator.SetBool(purgeAnimation, true);
        yield return Timing.WaitForSeconds(delayToStartCastPurge);
        RpcSpawnPurgeArea();
        yield return Timing.WaitForSeconds(timeCastingPurge);
        _feedbackPlayer.PlayFeedback(endPurgeFeedback);
        _animator.SetBool(purgeAnimation, false);
        casting = false;
        
        if (isInPhaseTwo)
    		SetGlobalCooldown(true);    }

    [ClientRpc]
    public void RpcSpawnPurgeArea()
    {
        var purgeAreas = LeanPool.Spawn(purgeAOE, PurgePosition.position, Quaternion.identity);
        purgeAreas.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
        var mobAoe = purgeAreas.GetComponent<MobAOE>();

        if (mobAoe != null)
        {
            mobAoe.Init();
            mobAoe.Cast();
        }
    }

    #endregion

    #region Shadow Recovery
    /// <summary>
    /// Spawns soulAmount healing souls at shuffled points from soulsA; each one that reaches the
    /// recovery sensor heals the boss through OnSoulHitSensor. casting stays true for the whole
    /// skill.
    /// </summary>
    public IEnumerator<float> ShadowRecovery()
    {
        casting = true;
        var shuffledPoints = new List<Transform>();

        foreach (var tr in soulsA)
        {
            shuffledPoints.Add(tr);
        }
        
        PXShuffle.Shuffle(shuffledPoints);
        
        // Points are popped from a shuffled stack. When there are more souls than points, the used
        // points, which are kept in use order, are pushed back, so reuse starts from the most
        // recently used point. With shuffled points a, b, c and five souls, the order is c, b, a,
        // a, b.
        Stack<Transform> soulStack = new Stack<Transform>();
        Queue<Transform> redundantQueue = new Queue<Transform>();
        foreach (var tr in shuffledPoints)
        {
            soulStack.Push(tr);
        }

        
        _feedbackPlayer.PlayFeedback(shadowRecoveryStartCastFeedback);
        _animator.SetBool(shadowRecoveryAnimationName, true);
        _shawdowRecovery.StartTimer(shadowRecoveryCooldown);
        SetGlobalCooldown();
        yield return Timing.WaitForSeconds(delayToStartCastShadowRecovery);
        for (int i = 0; i < soulAmount; i++)
        {
            Transform t = null;
            if (!soulStack.Any())
            {
                while (redundantQueue.Any())
                {
                    soulStack.Push(redundantQueue.Dequeue());
                }
            }
            t = soulStack.Pop();
            redundantQueue.Enqueue(t);
            // Souls are real networked objects created on the server, unlike the pooled effects
            // the RPCs spawn.
            NetworkServer.Spawn(Instantiate(soulHealer, t.position.To2D(), Quaternion.identity));
            yield return Timing.WaitForSeconds(delayBetweenSoulSpawn);
        }
        yield return Timing.WaitForSeconds(timeCastingShadowRecovery);
        
        _feedbackPlayer.PlayFeedback(shadowRecoveryEndCastFeedback);
        _animator.SetBool(shadowRecoveryAnimationName, false);
        casting = false;
        if (isInPhaseTwo)
            SetGlobalCooldown(true);
    }
    #endregion

        
    #region Purgatory

    public GameObject deathFeedbackPrefab;
    
    public bool isInPhaseTwo;
    
	/// <summary>
	/// Counts the heroes in range at cast time, and after the cast and delayToStartCastPurgatory it
	/// spawns a networked hero soul at each hero's position, one per frame. Damage is dealt later,
	/// when each soul is detected by heroSoulSensor.
	/// </summary>
	public IEnumerator<float> Purgatory()
	{
		casting = true;

		// This count is the divisor in DealDamageToHeroes, so more heroes means less damage per
		// soul and about the same total per hero.
		currentSoulAmount = heroSensor.DetectedObjects.Count;

		var heroes = heroSensor.DetectedObjects;
		_feedbackPlayer.PlayFeedback(purgatoryStartCastFeedback);
		_animator.SetBool(purgatoryAnimationName, true);
		_purgatory.StartTimer(purgatoryCooldown);
		SetGlobalCooldown();
		yield return Timing.WaitForSeconds(timeCastingPurgatory);
		_feedbackPlayer.PlayFeedback(purgatoryEndCastFeedback);
		_animator.SetBool(purgatoryAnimationName, false);
		casting = false;
		
		if (isInPhaseTwo)
    		SetGlobalCooldown(true);

    		yield return Timing.WaitForSeconds(delayToStartCastPurgatory);

		for (int i = 0; i < heroes.Count; i++)
		{
			// A detected entry can be null by this point; the loop still yields once for it so the
			// one-per-frame pace stays the same.
			if (heroes[i] != null)
			{
				var hero = heroes[i].transform;
				
				NetworkServer.Spawn(Instantiate(heroSoul, hero.position.To2D(), Quaternion.identity));
				yield return 0f;
			}
			else
			{
				yield return 0f;
			}
		}
	}


    #endregion
    
    #region Pagode

    /// <summary>
    /// Global cooldown applied when phase-two skills finish; see SetGlobalCooldown.
    /// </summary>
    public float phase2GCD = 0f;
	/// <summary>
	/// The boss tweens to the raised center and fires one bullet per entry of sequence, each at the
	/// angle its value selects. It then tweens back to the raised right station and resets
	/// currentPosition to Right. The bullet count comes from sequence's length, which
	/// GenerateSequence sets from pagodeBulletAmount.
	/// </summary>
	public IEnumerator<float> Pagode()
	{
		casting = true;
		
        _feedbackPlayer.PlayFeedback(startPagodeFeedback);
		
		_pagodeCooldown.StartTimer(pagodeCooldown);
		SetGlobalCooldown();
		_animator.SetBool(pagodeAnimation, true);
		transform.DOMove(CenterPhase2, timeToMoveCenter);
		yield return Timing.WaitForSeconds(delayToStartCastPagode);
		for (int i = 0; i < sequence.Length; i++)
		{
			SpawnBulletInAngles(castPoint.position.To2D(), sequence[i], sequence.Length,
			    360f);
			yield return Timing.WaitForSeconds(pagodeDelayBetweenBullet);

		}
		
		_feedbackPlayer.PlayFeedback(endPagodeFeedback);
		_animator.SetBool(pagodeAnimation, false);
		// The move back is not waited on: casting is cleared at once, and the next skill may start
		// while the tween is still running.
		transform.DOMove(RightPhase2, timeToMoveBack);
		currentPosition = PunishmentDirection.Right;
		casting = false;
		
		if (isInPhaseTwo)
    		SetGlobalCooldown(true);
	}

	/// <summary>
	/// Swaps two entries factor times in place and returns the same array. Since it only swaps,
	/// each starting value is still there exactly once.
	/// </summary>
	public int[] Randomize(int[] s, int factor)
	{
		for (int i = 0; i < factor; i++)
		{
			int firstIndex = UnityEngine.Random.Range(0, s.Length - 1);
			int secondIndex = UnityEngine.Random.Range(0, s.Length - 1);

			ref int first = ref s[firstIndex];
			ref int second = ref s[secondIndex];
			int secondValue = s[secondIndex];
			int firstValue = s[firstIndex];
			
			first = secondValue;
			second = firstValue;

			
		}

		return s;
	}

	public void SpawnBulletInAngles(Vector2 pos,int i, int amount, float d)
	{
	    // Index 6 maps to angle 0. Each step adds d degrees divided by amount, in radians; with d
	    // 360 and 15 bullets, each step is 24 degrees, so index 9 gives 72 degrees and index 0
	    // gives -144.
	    var angle = (i - 6f) * ((d / 180f) * (float)Math.PI) / amount;
	    float speed = pagodeBulletSpeed;
	    float xdir = Mathf.Cos(angle) * speed;
	    float ydir = Mathf.Sin(angle) * speed;
	    float length = Mathf.Sqrt(xdir * xdir + ydir * ydir);
	    float rotation = 90f;
	    if (ydir != 0f)
	    {
	        // Since length equals speed, the acos term works out to acos(sin angle) in degrees;
	        // 57.295776 converts radians to degrees.
	        rotation = Mathf.Acos((length * length + ydir * ydir - xdir * xdir) / (2f * length * ydir)) * 57.295776f;
	    }
	    // These branches turn that value into the heading itself. At 72 degrees, acos gives 18,
	    // and 360 - (18 - 90) is 432, the same as 72. For ydir 0 with xdir > 0, the 90 becomes
	    // 360, which points along +x.
	    if (xdir > 0f)
	    {
	        rotation = 360f - (rotation - 90f);
	    }
	    else
	    {
	        rotation += 90f;
	    }
		var velocity = new Vector2(xdir, ydir);

		// The spawn point sent to clients is the boss's own position.
		RpcInvokeProjectile(transform.position, rotation, velocity);
	}

	[ClientRpc]
	public void RpcInvokeProjectile(Vector3 point, float rotation, Vector3 velocity)
	{
        // Each client's spawn is wrapped so that an error is logged and does not escape the RPC
        // handler.
        try
        {
        GameObject obj = LeanPool.Spawn(pagodeBulletPrefab, point, Quaternion.identity);
        obj.transform.rotation = Quaternion.Euler(0,0,rotation);
        var projectile = obj.GetComponent<ProjectileController>();
        projectile.Shoot(velocity);
        // The lifetime is set after Shoot is called.
        projectile.timeAlive = pagodeBulletDuration;
        obj.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
	}
    #endregion

	#region Aestethics

	/// <summary>
	/// Facing follows currentPosition only: Right and TopRight keep the normal scale, and every
	/// other station mirrors the sprite on x.
	/// </summary>
	private void Face()
	{
		if (currentPosition == PunishmentDirection.Right || currentPosition == PunishmentDirection.TopRight)
		{
			transform.localScale = new Vector3(1, 1, 1);
			return;
		}
		else
		{
			transform.localScale = new Vector3(-1, 1, 1);
			return;
		}
		
		
	}
    #endregion

    #region MirrorProcess

    private Collider2D _collider2D;
    /// <summary>
    /// Handles for every skill coroutine, saved when the coroutine starts so Restart can kill them
    /// all at once.
    /// </summary>
    private CoroutineHandle ilRoutine;
    private CoroutineHandle shadowRecoveryRoutine;
    private CoroutineHandle purgatoryRoutine;
    private CoroutineHandle pagodeRoutine;
    private CoroutineHandle punishmentRoutine;
    private CoroutineHandle purgeRoutine;
    private CoroutineHandle razielRoutine;
    private CoroutineHandle penitenceRoutine;
    private CoroutineHandle punishmentBombard;
    #endregion
}
