/*
 * Runs a networked boss whose decisions are made on the server. Start moves it to the
 * KrakenSpawn-tagged object, spawns four tentacles and starts the cooldown timers. Update then
 * launches an ink-area cast or a bubble cast whenever the global cooldown has elapsed and nothing
 * is casting. Each cast is an MEC coroutine that sets casting, plays feedbacks and the Cast
 * animator bool, and restarts the global cooldown when it ends. Ink areas reach clients through a
 * ClientRpc, while bubbles and tentacles are spawned through NetworkServer and tracked, so that on
 * death they can be destroyed before the dungeon ends.
 */
using System;
using System.Collections.Generic;
using Lean.Pool;
using MEC;
using Mirror;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.Managers;
using Dravirel.Rooms.Dungeons;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using SensorToolkit;
using UnityEngine;


/// <summary>
/// One weighted bubble option: SpawnBubble picks a record at random, rolls chance through
/// PXDice.GiveMe, and uses onlyOnRageMode records only while the health's Normalized value is at
/// most 40.
/// </summary>
[Serializable]
public class BubbleRecord
{
    public float chance;
    public GameObject prefab;
    public bool onlyOnRageMode;
    /// <summary>
    /// Percentage of the kraken's _attack that the bubble deals, so the default 10 with an _attack
    /// of 200 gives a bubble damage of 20.
    /// </summary>
    public float spellPowerPercentageAsDamage = 10;
}



public class Kraken : NetworkBehaviour
{
    /// <summary>
    /// When assigned and detecting nothing, Update heals the kraken and starts no cast.
    /// </summary>
    public RangeSensor2D player;

    private EnemyStats _stats;
    private Animator _animator;
    private GameObject _spawnPoint;
    public GameObject tentacle;
    private EnemyHealth _health;
    
    /// <summary>
    /// True while a cast coroutine runs; Update recomputes it every server frame from both
    /// coroutine handles and starts no new cast while it is set.
    /// </summary>
    public bool casting;

    private PXFeedbackPlayer _feedbacks;
    public GameObject AOEPrefab;
    public Transform inkPoint;

    /// <summary>
    /// Shared gate between both skills: each cast restarts it when it finishes, so the next cast
    /// waits for it.
    /// </summary>
    private PXTimer _gloobalCooldownTimer = new PXTimer();
    public float globalCooldown = 5f;
    
    [Header("Feedbacks")]
    public string startBubbleFeedback;
    public string endBubbleFeedback;
    public string startInkFeedback;
    public string endInkFeedback;
    
    
    // Bubbles
    [Header("Bubbles")]
    public float bubbleSkillCooldown = 5f;
    
    /// <summary>
    /// Recast timer for the bubble skill, restarted with bubbleSkillCooldown when Update starts a
    /// bubble cast.
    /// </summary>
    private PXTimer _bubblesCooldown = new PXTimer();

    public List<BubbleRecord> bubbles = new List<BubbleRecord>();
    /// <summary>
    /// Vertical offset from the kraken to each bubble's spawn point; the negative default places
    /// bubbles 5 units below.
    /// </summary>
    public float deepDistance = -5;
    /// <summary>
    /// Bubbles spawn up to this far to the left or right of the kraken, as picked by PXDice.Range.
    /// </summary>
    public float maxOffset = 5;

    public float delayForTheFirstBubble = 0.5f;
    public float timeCastingBubbles = 5;
    /// <summary>
    /// Pause after each bubble that spawns within one cast; Start also uses it for the first
    /// bubble-skill timer.
    /// </summary>
    public float bubbleCooldown = 1;

    /// <summary>
    /// Kept so HealthOnOnDeath can kill the cast and Update can read IsRunning.
    /// </summary>
    public CoroutineHandle bubbleRoutine;
    
    // Ink
    [Header("Ink")]
    public float inkSkillCooldown = 15f;

    private PXTimer _inkCooldown = new PXTimer();
    
    public float delayForCast = 0.5f;
    /// <summary>
    /// How long the ink cast keeps the casting state after the area is sent out, before the global
    /// cooldown restarts.
    /// </summary>
    public float timeCastingInk = 5;
    public CoroutineHandle inkRoutine;
    
    /// <summary>
    /// Every bubble spawned, so that DestroyBubbles can remove them from the network on death.
    /// </summary>
    private List<GameObject> bubbleInstances = new List<GameObject>();



    /// <summary>
    /// Last ink area spawned on this instance; RpcDeathFX destroys it.
    /// </summary>
    private GameObject aoe;
    
    public GameObject deathFeedbackPrefab;
    
    /// <summary>
    /// The four spawned tentacles, destroyed through NetworkServer on death.
    /// </summary>
    private List<GameObject> _tentacles = new List<GameObject>();
    
    private void Start()
    {
        _stats = GetComponent<EnemyStats>();
        _feedbacks = GetComponent<PXFeedbackPlayer>();
        _health = GetComponent<EnemyHealth>();
        _animator = GetComponent<Animator>();
        _spawnPoint = GameObject.FindGameObjectWithTag("KrakenSpawn");
        // Timers, placement and tentacle spawning happen only on the server.
        if (isServer)
        {
            _gloobalCooldownTimer.StartTimer(globalCooldown);
            _inkCooldown.StartTimer(inkSkillCooldown);
            _bubblesCooldown.StartTimer(bubbleCooldown);
            transform.position = _spawnPoint.transform.position.To2D();
            // Tentacles are placed relative to the kraken's position at the moment they spawn, 0.5
            // seconds after Start.
            Invoke(nameof(SpawnTentacles),0.5f);
        }

        if (isServer)
        {
            // Death handling is subscribed only on the server, because it destroys network objects
            // through NetworkServer.
            _health.OnDeath += HealthOnOnDeath;
        }
    }

    [ClientRpc]
    public void RpcDeathFX()
    {
        // Runs on every client: it sets the kill achievement flag when a save exists, plays the
        // death feedback for 5 seconds, and removes the local ink area.
        if (NoyahSave.Instance != null)
        {
            NoyahSave.Instance.achievementStats.killKraken = true;
        }
        
        if (deathFeedbackPrefab != null)
        {
            var go = Instantiate(deathFeedbackPrefab, transform.position, Quaternion.identity);
            Destroy(go,5f);
            go.GetComponent<MMFeedbacks>().PlayFeedbacks();
        }
        
        if (aoe !=null)
        {
            Destroy(aoe);
        }
    }

    public void Restart()
    {
        // Heals by a very large fixed amount; Update calls it when the player sensor detects no
        // one.
        _health.AddHP(100000000f);
    }

    private void DestroyBubbles()
    {
        foreach (var go in bubbleInstances)
        {
            if (go != null)
            {
                // Exceptions are swallowed so that one failing destroy does not stop the loop over
                // the remaining bubbles.
                try
                {
                    NetworkServer.Destroy(go);
                }
                catch (Exception e)
                {
                    // ignored
                }
                
            }
        }
    }

    /// <summary>
    /// Runs on the server when EnemyHealth raises OnDeath. The separate try blocks log errors and
    /// continue, so a failure while stopping coroutines or destroying tentacles does not prevent
    /// the dungeon from ending.
    /// </summary>
    private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
    {
        
        try
        {
            
            
            Timing.KillCoroutines(bubbleRoutine,inkRoutine);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        
        
        RpcDeathFX();

        
        
        DestroyBubbles();

        try
        {
            foreach (var tentacle in _tentacles)
            {
                NetworkServer.Destroy(tentacle);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        
        
        try
        {
            // Only mythic clusters record the achievement and raise the key level; EndDungeon is
            // reached for any cluster.
            if (RoomClusterManager.Instance.currentCluster != null &&
                RoomClusterManager.Instance.currentCluster.IsMythic)
            {
                try
                {
                    InvasionManager.Instance.KillBossOnMythicAchievement("defeat_dhulanmar");
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                    var dungeonId = RoomClusterManager.Instance.currentCluster.id;
                    var keyTimes =RoomClusterManager.Instance.ShouldIncreaseKeyTimes();
                
                    // The key rises keyTimes + 1 times: keyTimes 2 calls IncreaseKey three times, and
                    // 0 never calls it.
                    if (keyTimes != 0)
                    {
                        RoomClusterManager.Instance.IncreaseKey(dungeonId);
                        for (int i = 0; i < keyTimes; i++)
                        {
                            RoomClusterManager.Instance.IncreaseKey(dungeonId);
                        }
                    }
                
            }
            
            RoomClusterManager.Instance.EndDungeon();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    
    private void SpawnBubbleTest()
    {
        StartCoroutine(SpawnBubble());
    }

    /// <summary>
    /// Spawns a bubble at a random x within ±maxOffset and deepDistance below. For example, a
    /// kraken at (10, 0) with the defaults gives x between 5 and 15 and y = -5. Damage and owner
    /// are set before NetworkServer.Spawn, and the bubble is recorded for removal on death.
    /// </summary>
    void InstantiateBubble(GameObject prefab,float spellPowerPercentage)
    {
        GameObject spawnedBubble = Instantiate(
          prefab,
 
            new Vector3(transform.position.x + PXDice.Range(-maxOffset,maxOffset),transform.position.y + deepDistance, 
                0),Quaternion.identity );
            
        KrakenChaosBubble kBubbleScript = spawnedBubble.GetComponent<KrakenChaosBubble>();

        if (kBubbleScript != null)
        {
            kBubbleScript.damage = _stats._attack * (spellPowerPercentage / 100f);
            kBubbleScript.kraken = this;
        }

        bubbleInstances.Add(spawnedBubble);

        NetworkServer.Spawn(spawnedBubble);

    }
    
    /// <summary>
    /// Returns true only if a bubble was spawned: the chance roll must pass, and rage-only records
    /// also need Normalized at most 40; a null record or a failed check returns false.
    /// </summary>
    private bool TryCreateBubble(BubbleRecord bubble)
    {
        if (bubble == null)
        {
            return false; 
        }
        
        if (PXDice.GiveMe(bubble.chance))
        {
            if (bubble.onlyOnRageMode)
            {
                if (_health.Normalized <= 40f)
                {
                    InstantiateBubble(bubble.prefab,bubble.spellPowerPercentageAsDamage);
                    return true;
                }
              
            }
            else
            {
                InstantiateBubble(bubble.prefab,bubble.spellPowerPercentageAsDamage);
                return true;
            }
        }

        
        return false;
    }

    /// <summary>
    /// Heals by a percentage of max health: value 10 with a Max of 5000 adds 500.
    /// </summary>
    public void AddHealth(float value)
    {
        _health.AddHP(_health.Max * value/100f);
    }

    /// <summary>
    /// Bubble cast: after the first delay, it picks random records until timeCastingBubbles
    /// elapses. It pauses bubbleCooldown after a spawn but only one frame after a miss, so failed
    /// rolls are retried every frame.
    /// </summary>
    public IEnumerator<float> SpawnBubble()
    {
        casting = true;
        _feedbacks.PlayFeedback(startBubbleFeedback);
        _animator.SetBool("Cast",true);
        yield return Timing.WaitForSeconds(delayForTheFirstBubble);
        
        PXTimer timer = new PXTimer();
        
        timer.StartTimer(timeCastingBubbles);

        yield return 0f;
        
        while(timer.Waiting)
        {
            var record = bubbles[PXDice.Range(0,bubbles.Count)];

            if (TryCreateBubble(record))
            {
                yield return Timing.WaitForSeconds(bubbleCooldown);
            }
            else
            {
                yield return 0f;
            }
        }
        _feedbacks.PlayFeedback(endBubbleFeedback);
        _animator.SetBool("Cast",false);
        casting = false;
        _gloobalCooldownTimer.StartTimer(globalCooldown,true);
        
    }

    /// <summary>
    /// Ink cast: after delayForCast it tells every client to spawn the area, then holds the casting
    /// state frame by frame for timeCastingInk seconds.
    /// </summary>
    public IEnumerator<float> SpawnArea()
    {
        casting = true;
        _feedbacks.PlayFeedback(startInkFeedback);
        _animator.SetBool("Cast",true);
        yield return Timing.WaitForSeconds(delayForCast);
        RpcSpawnArea(this.transform.position);
        PXTimer timer = new PXTimer();
        
        timer.StartTimer(timeCastingInk);
        
        while(timer.Waiting)
        {
            yield return 0f;

        }
        
        _feedbacks.PlayFeedback(endInkFeedback);
        _animator.SetBool("Cast",false);
        casting = false;
        _gloobalCooldownTimer.StartTimer(globalCooldown,true);
        
    }
    [ClientRpc]
    public void RpcSpawnArea(Vector3 position)
    {
        // Clients without an AOEPrefab skip the area.
        if (AOEPrefab == null)
        {
            return;
        }

        SpawnArea(position);
    }
    
    /// <summary>
    /// Takes the area from the Lean pool at inkPoint, gives its HurtDamager this kraken's stats,
    /// and keeps it in the aoe field for RpcDeathFX. It then initializes and casts its MobAOE if it
    /// has one.
    /// </summary>
    public void SpawnArea(Vector3 position)
    {
        var go = LeanPool.Spawn(AOEPrefab, inkPoint.position, Quaternion.identity);
        var aoeMob = (go.GetComponent<HurtDamager>());

        aoeMob._stats = GetComponent<EnemyStats>();
        
        
        // This local shadows the aoe field, which holds the GameObject.
        var aoe = go.GetComponent<MobAOE>();
        this.aoe = go;
        if (aoe != null)
        {
          
            aoe.Init();
            aoe.Cast();
        
        }
    }

    /// <summary>
    /// Places four tentacles 2 units below the kraken at x offsets +8, +18, -8 and -18, mirroring
    /// the two on the left with a negative x scale. Each is network-spawned before SetKraken links
    /// it back to this GameObject, and all are kept for destruction on death.
    /// </summary>
    private void SpawnTentacles()
    {

        GameObject tentacle1 = Instantiate(tentacle,
            new Vector2(transform.position.x + 8,transform.position.y - 2),Quaternion.identity );
        
        GameObject tentacle2 = Instantiate(tentacle,
            new Vector2(transform.position.x + 18,transform.position.y -2),Quaternion.identity );
        
        GameObject tentacle3 = Instantiate(tentacle,
            new Vector2(transform.position.x - 8,transform.position.y - 2),Quaternion.identity );
        GameObject tentacle4 = Instantiate(tentacle,
            new Vector2(transform.position.x - 18,transform.position.y - 2),Quaternion.identity );
        
        _tentacles.Add(tentacle1);
        _tentacles.Add(tentacle2);
        _tentacles.Add(tentacle3);
        _tentacles.Add(tentacle4);
        
        tentacle3.transform.localScale = new Vector3(-1,1,1);
        tentacle4.transform.localScale = new Vector3(-1,1,1);
        
        NetworkServer.Spawn(tentacle1);
        NetworkServer.Spawn(tentacle2);
        NetworkServer.Spawn(tentacle3);
        NetworkServer.Spawn(tentacle4);

        tentacle3.GetComponent<KrakenTentacle>().SetKraken(gameObject);
        tentacle4.GetComponent<KrakenTentacle>().SetKraken(gameObject);
        tentacle1.GetComponent<KrakenTentacle>().SetKraken(gameObject);
        tentacle2.GetComponent<KrakenTentacle>().SetKraken(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isServer)
        {
            return;
        }

        if (player != null)
        {
            // With no detected player, the boss heals and the global cooldown restarts, so no cast
            // begins until someone is back in range.
            if (player.DetectedObjects.Count < 1)
            {
                Restart();
                _gloobalCooldownTimer.StartTimer(globalCooldown,true);
                return;
            }
        }
        
        if (!_gloobalCooldownTimer.Waiting && !casting && !_health.isDead)
        {
            // Ink takes priority: bubbles are cast only while the ink cooldown is still running.
            if (!_inkCooldown.Waiting)
            {
                _inkCooldown.StartTimer(inkSkillCooldown,true);
                
                
                
                
                // CancelWith ties the coroutine to this GameObject, stopping it if the object is
                // destroyed.
                inkRoutine = Timing.RunCoroutine(SpawnArea().CancelWith(gameObject));

            }
            else if (!_bubblesCooldown.Waiting)
            {
                _bubblesCooldown.StartTimer(bubbleSkillCooldown,true);

                
                
                bubbleRoutine = Timing.RunCoroutine(SpawnBubble().CancelWith(gameObject));
                
              
            }
        }

        // Recomputed every frame so that casting clears even if a coroutine is stopped before it
        // resets the flag itself.
        casting = bubbleRoutine.IsRunning || inkRoutine.IsRunning;


    }

    
}
