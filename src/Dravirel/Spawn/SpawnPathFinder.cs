/*
 * Server-side enemy spawner that searches for open spots around each connected client. Update ties
 * spawnRate to the game hour, turns the live enemy count into spawnPulse, and starts SpawnRoutine
 * when clients exist and no pass is running. Each pass waits spawnPulse real seconds. For every
 * client it then scatters four probe transforms and spawns at the first probe that is in open air,
 * has ground below, and is far enough from all players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Singletons;

namespace Dravirel.Spawn{
    using Time = UnityEngine.Time;
public class SpawnPathFinder : MonoBehaviour
{
    [Header("Attributes")]
    public float spawnPulse = 1f;
    public float spawnRate = 20f;
    public float nightSpawRate = 5f;
    public float morningSpawRate = 2.5f;
    public float spawnCheckRadius = 4f;
    /// <summary>
    /// Length of the downward ray that must hit ground below a probe; the debug rays in Update use
    /// the same length.
    /// </summary>
    public float groundBellowHeight = 10f;
    /// <summary>
    /// A probe at this distance or closer to any client is rejected.
    /// </summary>
    public float minimumDistanceForPlayers = 30f;
    /// <summary>
    /// Attempt cap per client per pass. tries is incremented before the check, so 200 allows 199
    /// attempts.
    /// </summary>
    public int maxTries = 200;
    [Header("Options")]
    public bool showPath = true;
    public bool Stop;

    public Transform spawnCheck;
    public Transform spawnCheckAux;
    public Transform spawnCheckVertical;
    public Transform spawnCheckVerticalAux;
    public Network.ClientTransformSync clientTransforms;
    /// <summary>
    /// Start fills this with the list object from clientTransforms, so clients added or removed
    /// there show up here.
    /// </summary>
    public List<Transform> clients;
    public bool pulseStarted = false;
    /// <summary>
    /// XRange and YRange place the horizontal probe pair, and the V variants place the vertical
    /// pair. Each picked value gets a random sign.
    /// </summary>
    public MinMaxRangeFloat XRange;
    public MinMaxRangeFloat YRange;
    public MinMaxRangeFloat XRangeV;
    public MinMaxRangeFloat YRangeV;
    public LayerMask whatIsGround;

    private SpawnManager _spawnManager;
    private Transform reference;
    
    void Start()
    {
        clients = clientTransforms.clientTransformList;
        _spawnManager = GetComponent<SpawnManager>();
    }
    
    public void StartSpawnProcess()
    {
        if(Stop)
            return;
        
        if(!DefinitiveNetwork.NetworkInfo.isServer)
            return;
        StartCoroutine("SpawnRoutine");
    }
    
    void OnDrawGizmos()
    {
        if(Stop)
            return;
        
        if(!DefinitiveNetwork.NetworkInfo.isServer)
            return;

        if(!showPath)
            return;

        // reference stays null until the first pass picks a client, so there is nothing to draw
        // before that.
        if(reference == null)
            return;
        
        //spawnCheck coordinate
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(spawnCheck.position, reference.position);

        //spawnCheckAux coordinate
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(spawnCheckAux.position, reference.position);

        //spawnCheckVertical coordinate
            Gizmos.color = Color.green;
            Gizmos.DrawLine(spawnCheckVertical.position, reference.position);

        //spawnCheckVerticalAux coordinate
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(spawnCheckVerticalAux.position, reference.position);
        
    }

    void Update()
    {
        if(Stop)
            return;
        
        if(DefinitiveNetwork.NetworkInfo.isServer)
        {
            // ControlSpawnRate runs before spawnRate is refreshed further down, so the pulse uses
            // the previous frame's rate.
            ControlSpawnRate();

            if(clients.Count > 0 && !pulseStarted)
                StartCoroutine("SpawnRoutine");

            //CoordinateLines
            Debug.DrawRay(spawnCheck.position, new Vector2(0, -groundBellowHeight),Color.magenta);
            Debug.DrawRay(spawnCheckAux.position, new Vector2(0, -groundBellowHeight),Color.magenta);
            Debug.DrawRay(spawnCheckVertical.position, new Vector2(0, -groundBellowHeight),Color.magenta);
            Debug.DrawRay(spawnCheckVerticalAux.position, new Vector2(0, -groundBellowHeight),Color.magenta);
        }
        
        try
        {
            // Hours 5 through 17 use morningSpawRate and the rest use nightSpawRate. If reading
            // the hour throws, the rate falls back to 5.
            Dravirel.Time.TimeData hour = AccessUtility.timeCounter.currentHour;
            spawnRate =  hour.Hours >= 5 && hour.Hours <= 17 ? morningSpawRate : nightSpawRate;
        }
        catch(System.Exception)
        {
            spawnRate = 5f;
        }
    }

    /// <summary>
    /// For example, 10 live enemies at the night rate of 5 give a 2 second pulse, and at the
    /// morning rate of 2.5 a 4 second pulse. With no enemies the pulse is 0.
    /// </summary>
    void ControlSpawnRate()
    {
        //Here we will control the spawn rate based on how many enemies are alive
        //so creatures doesnt get stacked, we will delay the spawn pulse
        spawnPulse =  _spawnManager.globalEnemies / spawnRate;
    }

    IEnumerator SpawnRoutine(){
        
        if(!DefinitiveNetwork.NetworkInfo.isServer)
            yield break;

        if(Stop)
            yield break;
        
        // pulseStarted is set before the wait, so Update does not start a second routine while
        // this one sleeps.
        pulseStarted = true;
        yield return new WaitForSecondsRealtime(spawnPulse);

        // With no clients the flag is cleared, so Update can start a new pass once a client is
        // present.
        if(clients.Count < 1){
            pulseStarted = false;
            StopCoroutine("SpawnRoutine");
            yield break;
        }
        
        for (int i = 0; i < clients.Count; i++)
        {
            reference = clients[i];
            bool finded = false;
            int tries = 0;
            while(!finded)
            {
                tries++;

                if(tries >= maxTries || reference == null)
                    break;
                
                // All four probes are re-rolled on each attempt and tested in the order
                // spawnCheck, spawnCheckAux, spawnCheckVertical, spawnCheckVerticalAux. The first
                // that passes spawns one enemy and ends the search for this client.
                SetSpawnFindersPosition();
                SetVerticalSpawnFindersPosition();
                // A probe passes when no ground lies within spawnCheckRadius of it, the downward
                // ray finds ground within groundBellowHeight, and IsThisPointIdeal accepts the
                // point.
                bool spawnCheckOverlap = Physics2D.OverlapCircle(spawnCheck.position, spawnCheckRadius, whatIsGround);
                RaycastHit2D spawnCheckRaycast = Physics2D.Raycast(spawnCheck.position,Vector2.down, groundBellowHeight ,whatIsGround);
                //Spawn Check
                if(!spawnCheckOverlap && spawnCheckRaycast && IsThisPointIdeal(spawnCheck.position))
                {
                    _spawnManager.InstantiateEnemy(spawnCheck.position);
                    finded = true;
                }
                else
                {
                    bool spawnCheckAuxOverlap = Physics2D.OverlapCircle(spawnCheckAux.position, spawnCheckRadius, whatIsGround); 
                    RaycastHit2D spawnCheckAuxRaycast = Physics2D.Raycast(spawnCheckAux.position,Vector2.down, groundBellowHeight ,whatIsGround);

                    if(!spawnCheckAuxOverlap && spawnCheckAuxRaycast && IsThisPointIdeal(spawnCheckAux.position))
                    {
                        _spawnManager.InstantiateEnemy(spawnCheckAux.position);
                        finded =true;
                    }
                    else
                    {
                        bool spawnCheckVerticalOverlap = Physics2D.OverlapCircle(spawnCheckVertical.position, spawnCheckRadius, whatIsGround); 
                        RaycastHit2D spawnCheckVerticalRaycast = Physics2D.Raycast(spawnCheckVertical.position,Vector2.down, groundBellowHeight ,whatIsGround);

                        if(!spawnCheckVerticalOverlap && spawnCheckVerticalRaycast && IsThisPointIdeal(spawnCheckVertical.position))
                        {
                           _spawnManager.InstantiateEnemy(spawnCheckVertical.position);
                           finded = true;
                        }
                        else
                        {
                            bool spawnCheckVerticalAuxOverlap = Physics2D.OverlapCircle(spawnCheckVerticalAux.position, spawnCheckRadius, whatIsGround);
                            RaycastHit2D spawnCheckVerticalAuxRaycast = Physics2D.Raycast(spawnCheckVerticalAux.position,Vector2.down, groundBellowHeight ,whatIsGround);
                            if(!spawnCheckVerticalAuxOverlap && spawnCheckVerticalAuxRaycast && IsThisPointIdeal(spawnCheckVerticalAux.position))
                            {
                                _spawnManager.InstantiateEnemy(spawnCheckVerticalAux.position);
                                finded = true;
                            }
                        } 
                    }
                }
                                
                // Each attempt takes a frame, so a client with no valid spot costs up to 199
                // frames before the next client is searched.
                yield return null;
            }
            yield return null;
        }
        // Chains the next pass while pulseStarted stays true. This routine ends right after, so
        // only one pass runs at a time.
        StartCoroutine("SpawnRoutine");
    }

    /// <summary>
    /// Rejects the point when any non-null client is at or within minimumDistanceForPlayers in 2D.
    /// For example, a client at (0, 0) and a point at (20, 10) are about 22.4 apart, so with the
    /// default of 30 the point is rejected.
    /// </summary>
    bool IsThisPointIdeal(Vector3 point){
        for (int i = 0; i < clients.Count; i++)
        {
            Transform reference = clients[i];
            if(reference != null){
                if(Vector2.Distance(reference.position, point) <= minimumDistanceForPlayers)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Places the horizontal pair as mirror images across the reference's x, at the same height.
    /// For example, reference (100, 50), with x 25 kept positive and y 8 made negative, gives
    /// spawnCheck (125, 42) and spawnCheckAux (75, 42).
    /// </summary>
    void SetSpawnFindersPosition(){
        Transform reference = this.reference;
        spawnCheck.position = reference.position;
        spawnCheckAux.position = reference.position;

        Vector3 positionSpawnCheck = spawnCheck.position;
        float valueX = Random.Range(XRange.min, XRange.max);
        // A roll of 5000 or more out of 0 to 10000 keeps the sign and a lower roll flips it, so
        // each sign is about equally likely.
        valueX = Random.Range(0f,10000f) >= 5000f ? valueX * 1 : valueX * -1;
        positionSpawnCheck.x += valueX;
        float valueY = Random.Range(YRange.min, YRange.max);
        valueY = Random.Range(0f,10000f) >= 5000f ? valueY * 1 : valueY * -1;
        positionSpawnCheck.y += valueY;

        spawnCheck.position = positionSpawnCheck;

        Vector3 positionSpawnCheckAux = spawnCheckAux.position;
        positionSpawnCheckAux.x -= valueX;
        positionSpawnCheckAux.y = positionSpawnCheck.y;
        spawnCheckAux.position = positionSpawnCheckAux;
    }

    /// <summary>
    /// Places the vertical pair as mirror images across the reference's y, sharing one x. For
    /// example, reference (100, 50) with x -5 and y 20 gives spawnCheckVertical (95, 70) and
    /// spawnCheckVerticalAux (95, 30).
    /// </summary>
    void SetVerticalSpawnFindersPosition(){
        Transform reference = this.reference;
        spawnCheckVertical.position = reference.position;
        spawnCheckVerticalAux.position = reference.position;

        //Spawn Check Vertical
        Vector3 positionSpawnCheckVertical = spawnCheckVertical.position;
        float valueX = Random.Range(XRangeV.min, XRangeV.max);
        valueX = Random.Range(0f,10000f) >= 5000f ? valueX * 1 : valueX * -1;
        positionSpawnCheckVertical.x += valueX;
        float valueY = Random.Range(YRangeV.min, YRangeV.max);
        valueY = Random.Range(0f,10000f) >= 5000f ? valueY * 1 : valueY * -1;
        positionSpawnCheckVertical.y += valueY;
        spawnCheckVertical.position = positionSpawnCheckVertical;

        //Spawn Check Vertical Aux
        Vector3 positionSpawnCheckVerticalAux = spawnCheckVerticalAux.position;
        positionSpawnCheckVerticalAux.x = positionSpawnCheckVertical.x;
        positionSpawnCheckVerticalAux.y -= valueY;
        spawnCheckVerticalAux.position = positionSpawnCheckVerticalAux;
    }
}
}
