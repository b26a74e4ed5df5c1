/*
 * Server-driven homing bubble. On the server, LateUpdate picks a random object from the range
 * sensor, re-aims a DOTween move at it, and destroys the bubble once auto-destruct is armed and
 * nothing is in range. The contact sensor, listened to only on the server, damages the first
 * object carrying Swift, heals the kraken and starts the death sequence. A timeout started in
 * Start runs the same sequence: Death animation, contact sensor removed, sprite hidden on clients,
 * network destroy after timeToDestroy.
 */
using DG.Tweening;
using Mirror;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.RPG;
using SensorToolkit;
using System.Linq;
using UnityEngine;

public class KrakenChaosBubble : NetworkBehaviour
{
    [SerializeField]
    private RangeSensor2D _rangeSensor2D;

    [SerializeField]
    private RangeSensor2D _contactSensor;
    
    private Animator _animator;

    private SpriteRenderer _renderer;

    public MMFeedbacks explodeFeedback;

    public GameObject target;

    public bool canAutoDestructIfNoPlayer = false;

    [SyncVar]
    public bool lockCollision = false;

    public float timeToReachPlayer = 3;

    public float timeToDestroyIfNotHit = 15;

    public float timeToDestroy = 1.5f;

    public float timeToHideSpriteAfterTouch = 0.25f;

    public float percentageOfKrakenHealthRecovered = 5f;

    public float memoryDistance = 300f;

    private float timeToSearchForDestruction = 4f;

    private DG.Tweening.Core.TweenerCore<Vector3, Vector3, DG.Tweening.Plugins.Options.VectorOptions> tween;

    private float _variation;

    private void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _animator = GetComponent<Animator>();
        // Per-bubble offset added to timeToReachPlayer, so with the default 3 seconds bubbles take
        // roughly 2.5 to 3.5 seconds and do not move in lockstep.
        _variation = PXDice.Range(-0.5f, 0.5f);
        if (isServer)
        {
            _contactSensor.OnDetected.AddListener(OnDetect);
        }
        Invoke(nameof(EnterDestroy), timeToDestroyIfNotHit);

        // Auto-destruct is armed only after timeToSearchForDestruction (4 s); until then an empty
        // range sensor just skips movement.
        Invoke(nameof(AutoDestructEnable), timeToSearchForDestruction);
    }

    private void AutoDestructEnable()
    {
        canAutoDestructIfNoPlayer = true;
    }

    private void HideSprite()
    {
        _renderer.enabled = false;
    }

    [ClientRpc]
    public void RpcHideSprite()
    {
        if (explodeFeedback != null)
        {
            explodeFeedback.PlayFeedbacks(true);
        }
        // Each client receiving the RPC starts the explode feedback, then hides the sprite after
        // timeToHideSpriteAfterTouch.
        Invoke(nameof(HideSprite), timeToHideSpriteAfterTouch);
    }

    public Kraken kraken;

    public float damage;

    /// <summary>
    /// The parameter named target shadows the field, so a contact does not change the chase target.
    /// </summary>
    private void OnDetect(GameObject target, Sensor vision)
    {
        if (target != null && lockCollision == false)
        {
            if (target.GetComponent<Swift>() != null)
            {
                
                // Set before damage is applied and never cleared, so one bubble hits at most once.
                lockCollision = true;
                Health health = target.GetComponent<Health>();
                if (health != null)
                {
                    health.RpcDamage(damage, DamageType.Magic);
                }
                kraken?.AddHealth(percentageOfKrakenHealthRecovered);
                _animator.SetBool("Death", true);

                Destroy(_contactSensor);
                RpcHideSprite();
                Invoke(nameof(DeleteObject), timeToDestroy);
            }
        }
    }

    private void EnterDestroy()
    {
        _animator.SetBool("Death", true);
        Destroy(_contactSensor);
        RpcHideSprite();
        Invoke(nameof(DeleteObject), timeToDestroy);
    }

    private void DeleteObject()
    {
        // The active tween is killed before the network destroy so it stops driving this
        // transform.
        if (tween != null)
        {
            if (tween.active)
            {
                tween.Kill();
            }
        }
        NetworkServer.Destroy(gameObject);
    }

    private void Movement()
    {
        if (_rangeSensor2D != null)
        {
            if (_rangeSensor2D.DetectedObjects.Count < 1)
            {
                if (canAutoDestructIfNoPlayer)
                {
                    DeleteObject();
                    return;
                }
            }
            if (_rangeSensor2D.DetectedObjects.Count < 1)
            {
                return;
            }

            if (target == null)
            {
                // A random detected object becomes the target and is kept until it is farther away
                // than memoryDistance.
                target = _rangeSensor2D.DetectedObjects[PXDice.Range(0, _rangeSensor2D.DetectedObjects.Count)];
            }

            if (target == null)
            {
                return;
            }

            if (Vector2.Distance(target.transform.position, transform.position) > memoryDistance)
            {
                target = null;
                return;
            }
            Vector2 position = target.transform.position;
            if (tween != null)
            {
                if (tween.active)
                {
                    tween.Kill();
                }
            }
            // The tween is rebuilt every frame toward the target's current position, so the bubble
            // follows a moving target instead of its position when chosen.
            tween = transform.DOMove(position, timeToReachPlayer + _variation);
        }
    }

    private void LateUpdate()
    {
        if (isServer)
        {
            Movement();
        }
    }
}
