/*
 * A server-driven projectile that rises in a sine zig-zag and reacts when its range sensor detects
 * an object with a Swift component. Only the server listens for detections and moves it. On a hit,
 * the server disables detection and either stuns the target or, for area bubbles, skips the stun.
 * It then has clients play feedback, optionally spawn an area effect and hide the sprite, and
 * destroys the networked object after timeToDestroy.
 */
using Dravirel.Helpers;
using Dravirel.RPG;
using Mirror;
using MoreMountains.Feedbacks;
using SensorToolkit;
using UnityEngine;

public class StunBubble : NetworkBehaviour
{
    public float speed = 5f;
    public float radius = 5f;
    public float magnitude = 2f;
    public float stunTime = 3f;
    public float angle;
    public float startX;
    public float timeToDestroy = 1.5f;
    public float timeToHideSpriteAfterTouch = 0.25f;
    private RangeSensor2D _rangeSensor2D;
    public MMFeedbacks explodeFeedback;
    private Animator _animator;
    private SpriteRenderer _renderer;

    [Header("Explosion")]
    public bool castsAOEOnDeath;
    public GameObject explosionPrefab;
    public float timeToDestroyAOE = 8f;

    public bool stop;

    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _rangeSensor2D = GetComponent<RangeSensor2D>();
        _animator = GetComponent<Animator>();
        // The sway is added to this fixed x each frame, so it oscillates around the start point
        // instead of drifting.
        startX = transform.position.x;
        // Clients never subscribe, so only the server decides hits and stuns.
        if (!isServer) return;
        _rangeSensor2D.OnDetected.AddListener(OnDetect);
    }

    void HideSprite()
    {
        _renderer.enabled = false;
    }
    
    [ClientRpc]
    public void RpcHideSprite()
    {
        if (explodeFeedback != null) explodeFeedback.PlayFeedbacks();
        if (castsAOEOnDeath && explosionPrefab != null)
        {
            // This runs on each client, and Instantiate creates a local copy there, not a
            // network-spawned object.
            var trap = Instantiate(explosionPrefab,
                transform.position.To2D(),
                Quaternion.identity).GetComponent<Trap>();
            if (trap != null)
            {
                trap.SetDestruction(timeToDestroyAOE);
                trap.Disable();
            }
        }
        // Invoke by method name: renaming HideSprite would silently stop the sprite from hiding.
        Invoke("HideSprite",timeToHideSpriteAfterTouch);
    }

    void OnDetect(GameObject target, Sensor vision)
    {
        if (target == null) return;
        // Set before the Swift check, so an area bubble freezes on any detection, even one that is
        // then ignored.
        if (castsAOEOnDeath) stop = true;
        //Stuns
        var script = target.GetComponent<Swift>();
        if (script == null) return;
        _animator.SetBool("Death", true);
        //Disable collider and monobehavior;
        Destroy(_rangeSensor2D);
        if(!castsAOEOnDeath) script.RpcAddSmartStun(stunTime);
        RpcHideSprite();
        // DeleteObject runs on the server after the delay and removes the object for all clients.
        Invoke("DeleteObject", timeToDestroy);
    }

    void DeleteObject()
    {
        NetworkServer.Destroy(gameObject);
    }

    void ZigZagLogic()
    {
        if (stop) return;
        // The phase advances by a fixed step per frame, because fixedDeltaTime is used here while
        // the climb uses deltaTime. Example: with radius 5 and fixedDeltaTime 0.02, the phase
        // grows 0.1 degrees per frame and x stays within startX ± magnitude.
        angle += radius * Time.fixedDeltaTime;
        float offset = magnitude * Mathf.Sin(Mathf.Deg2Rad * angle);
        Vector2 posOffset = new Vector2(startX + offset,
            transform.position.y + speed * Time.deltaTime);
        transform.position = posOffset;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (isServer) ZigZagLogic();
    }
}
