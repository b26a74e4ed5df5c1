/*
 * Pushes a 2D actor away from a hit, with separate paths for players and other actors. For
 * non-players, the int overload raises OnKnockbackStart and then calls the Vector2 overload, which
 * tweens the transform over a fixed 0.35 seconds instead of using physics. For players, it clears
 * velocity, sends an OnPlayerKnockback message carrying the force vector, and schedules
 * CancelKnockback after the same time. The knockbacking flag marks an active push. The tween's
 * completion, CancelKnockback or StopKnockback clears it.
 */
using com.ootii.Actors.AnimationControllers;
using com.ootii.Cameras;
using com.ootii.Messages;
using Cinemachine;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace Dravirel.RPG
{
public class PXKnockback : MonoBehaviour
{
    public bool bossImmunity;
    public bool mobImmunity;
    public bool knockbacking;
    [SerializeField] bool resetYOnKnockBack;
    Rigidbody2D _rb2d;

    public event GenericKnockbackEventHandler OnKnockbackStart;
    public bool isPlayer;
    public bool immune;
    Transform _transform;
    private float time = 0.35f;
    Collider2D _collider2D;
    // Start is called before the first frame update
    void Start()
    {
        _rb2d = GetComponent<Rigidbody2D>();
        _transform = GetComponent<Transform>();
        _collider2D = GetComponent<Collider2D>();

        // Only non-player actors get the two edge blockers that Limits spawns.
        if(!isPlayer)
            Limits();
    }

    public void ApplyKnockback(int direction, float force)
    {
        if (immune)
            return;

        if (isPlayer && Health.Instance.FeelInvencible)
            return;


        knockbacking = true;
        if (!isPlayer)
        {
            // Listener exceptions are logged, so a throwing subscriber does not stop the push.
            try
            {
                OnKnockbackStart?.Invoke();
            }
            catch(Exception e)
            {
                Debug.Log(e);
            }
            // The force is divided by three and used as a distance. Example: direction -1 with
            // force 6 moves the actor 2 units left over 0.35 seconds.
            ApplyKnockback(new Vector2((float)direction, 0), time, force / 3f);
            // Boss-immune actors get no tween, and the flag set above is cleared so they are never
            // left marked as pushed.
            if (bossImmunity)
                knockbacking = false;
            return;

        }
        else
        {
            if (resetYOnKnockBack)
            {
                _rb2d.velocity = Vector2.zero;
            }
            else
            {
                _rb2d.velocity = new Vector2(0, _rb2d.velocity.y);
            }
            
        }

        if (isPlayer)
        {
            MessageDispatcher.SendMessage(gameObject, "OnPlayerKnockback", new Vector2(direction * force, 0), 0);
        }
        else
        {
                _rb2d.AddForce(new Vector2(direction * force, 0), ForceMode2D.Impulse);
            
        }

            // Cancelling the pending call first means a repeated hit restarts the 0.35 second
            // window instead of ending early.
            CancelInvoke("CancelKnockback");
        Invoke("CancelKnockback", time);
    }

    public void CancelKnockback()
    {
        knockbacking = false;

        if (resetYOnKnockBack)
        {
            _rb2d.velocity = Vector2.zero;
        }
        else
        {
            _rb2d.velocity = new Vector2(0, _rb2d.velocity.y);
        }


        if (isPlayer)
        {
            MessageDispatcher.SendMessage(gameObject, "OnPlayerStopKnockback", Vector2.zero, 0);
        }
    }

    /// <summary>
    /// Spawns two CollisionFixer children at the left and right edges of the collider, at its
    /// vertical centre. Each one's KnockbackBlocker points back to this component.
    /// </summary>
    void Limits()
    {
        Vector3 center = _collider2D.bounds.center;
        Vector3 min = _collider2D.bounds.min;
        Vector3 max = _collider2D.bounds.max;

        Vector2 fixer1 = new Vector2(min.x, center.y);
        Vector2 fixer2 = new Vector2(max.x, center.y);

        GameObject cf1 = Instantiate(Dravirel.Helpers.GodSpawner.Instance.CollisionFixer, transform);
        cf1.transform.position = fixer1;
        cf1.GetComponent<Dravirel.DefinitiveCombat.KnockbackBlocker>().knockback = this;

        GameObject cf2 = Instantiate(Dravirel.Helpers.GodSpawner.Instance.CollisionFixer, transform);
        cf2.transform.position = fixer2;
        cf2.GetComponent<Dravirel.DefinitiveCombat.KnockbackBlocker>().knockback = this;

    }



    Tweener knockbackTween;
    public void ApplyKnockback(Vector2 dir2d, float duration, float magnitude)
    {
        if (bossImmunity)
            return;

        if (mobImmunity)
            magnitude = 0;

        knockbackTween = null;

        Vector2 destination = ((Vector2)(transform.position)) + dir2d * magnitude;

        knockbackTween = _transform.DOMove(destination, duration);
        knockbacking = true;
        knockbackTween.onComplete += KnockbackDeactive;
    }
    public void StopKnockback()
    {
        // Does nothing unless a tween was started and the push is still marked active.
        if ((knockbackTween != null) && (knockbacking))
        {
            _rb2d.velocity = Vector2.zero;
            knockbackTween.Kill();
            knockbacking = false;
        }
    }

    public void KnockbackDeactive()
    {
        knockbacking = false;
    }
}
}
