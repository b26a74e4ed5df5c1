/*
 * Server-side tentacle that passes damage on to the kraken and periodically sinks out of reach.
 * Each hit taken while visible is subtracted from the kraken health set by SetKraken; after
 * maxHitCountToHide hits, Hide sinks it, Show raises it and SetShow makes it hittable again.
 * AttackRoutine plays a short Attack animation at random intervals while visible. The hiding and
 * uping SyncVars let every client move the sprite to the ground sorting layer during the motion.
 */
using DG.Tweening;
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KrakenTentacle : NetworkBehaviour
{
    public static KrakenTentacle Instance;

    public int maxHitCountToHide = 10;

    [SyncVar]
    public bool hiding = false;

    [SyncVar]
    public bool uping = false;

    public float timeToHideTentacles = 9;

    public float timeToStartClimb = 10;

    public float timeClimbing = 6;

    [Header("Attack")]
    public float minAttackInterval = 4;

    public float maxAttackInterval = 10;

    private EnemyHealth _health;

    public bool hidden = false;

    public int currentHitCount = 0;

    Animator _animator;

    private float startY;

    private EnemyHealth _krakenHealth;

    [Header("Feedback")]
    public string feedbackDamage;

    public string feedbackRestore;
    public string feedbackAttack;

    private PXFeedbackPlayer _player;

    private SpriteRenderer _renderer;

    private string _defaultSortingLayer;

    private int _defaultLayerOrder;

    private void Start()
    {
        // The most recently started tentacle becomes the static Instance.
        Instance = this;
        _renderer = GetComponent<SpriteRenderer>();
        _defaultSortingLayer = _renderer.sortingLayerName;
        _defaultLayerOrder = _renderer.sortingOrder;
        if (isServer)
        {
            currentHitCount = 0;
            hidden = false;
            _animator = GetComponent<Animator>();
            _health = GetComponent<EnemyHealth>();
            // Animator, health and feedback player are fetched only on the server, so Hide, Show
            // and the attack routine run only there.
            _health.OnEnemyTakeHit += _health_OnEnemyTakeHit;
            startY = transform.position.y;
            StartCoroutine(AttackRoutine());
            _player = GetComponent<PXFeedbackPlayer>();
        }
    }

    public void SetKraken(GameObject kraken)
    {
        // Must be called before the first hit, since the hit handler subtracts damage from this
        // health.
        _krakenHealth = kraken.GetComponent<EnemyHealth>();
    }

    private void _health_OnEnemyTakeHit(float damage)
    {
        try
        {
            // Tracking errors are logged and swallowed so the hit is still counted.
            NumberPerSecond.Instance.Track("damage", damage);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        if (hidden)
        {
            return;
        }
        currentHitCount++;
        _krakenHealth.RemoveHP(damage, DamageType.Magic);
        // With the default 10, the tenth hit hides the tentacle and resets the count; hits while
        // hidden are neither counted nor forwarded.
        if (currentHitCount >= maxHitCountToHide)
        {
            hidden = true;
            currentHitCount = 0;
            Hide();
        }
    }

    private void Hide()
    {
        hiding = true;
        uping = false;
        _player.PlayFeedback(feedbackDamage);
        _animator.SetBool("Death", true);
        transform.DOMoveY(startY - 50, timeToHideTentacles);
        // With defaults the sink takes 9 s, Show starts at 10 s and SetShow follows 6 s later, so
        // the tentacle is unhittable for about 16 s.
        Invoke(nameof(Show), timeToStartClimb);
    }

    private void Show()
    {
        hiding = false;
        uping = true;
        _animator.SetBool("Death", false);
        transform.DOMoveY(startY, timeClimbing);
        Invoke(nameof(SetShow), timeClimbing);
    }

    private void SetShow()
    {
        hiding = false;
        uping = false;
        _player.PlayFeedback(feedbackRestore);
        hidden = false;
    }

    private IEnumerator AttackRoutine()
    {
        while (true)
        {
            float waitAttack = PXDice.Range(minAttackInterval, maxAttackInterval);
            if (!hidden)
            {
                yield return new WaitForSeconds(waitAttack);
                // Checked again because the tentacle may have hidden during the wait.
                if (hidden)
                {
                    continue;
                }
                _player.PlayFeedback(feedbackAttack);
                // Clears any pending StopAttack so the half-second Attack pulse is timed from this
                // attack.
                CancelInvoke(nameof(StopAttack));
                _animator.SetBool("Attack", true);
                Invoke(nameof(StopAttack), 0.5f);
            }
            else
            {
                _animator.SetBool("Attack", false);
                yield return null;
            }
        }
    }

    private void StopAttack()
    {
        _animator.SetBool("Attack", false);
    }

    private void HandleSpriteRendering()
    {
        if (hiding || uping)
        {
            _renderer.sortingLayerName = "Ground";
            _renderer.sortingOrder = 8;
        }
        else
        {
            _renderer.sortingLayerName = _defaultSortingLayer;
            _renderer.sortingOrder = _defaultLayerOrder;
        }
    }

    private void Update()
    {
        HandleSpriteRendering();
        if (isServer)
        {
            // Adds a very large amount to the tentacle's own health each server frame; the damage
            // it takes counts against the kraken through the hit handler.
            _health.Add(10000000000f);
        }
    }
}
