/*
 * Runs only on the server. It keeps an NPC pinned to its point and frozen while no invasion is
 * running, and lets its AIBrain act during one. Death is reported to NPCManager through the health
 * component's OnDeath event, which is subscribed in Start.
 */
using Mirror;
using Dravirel.Invasion;
using Dravirel.NPCS;
using Dravirel.TALSAREL;
using UnityEngine;

public class NPCController : NetworkBehaviour {
    
    public string id;
    private Dravirel.RPG.Enemies.EnemyHealth _health;
    
    public Transform point;
    private AIBrain _aiBrain;    
    private Animator _animator;

    void Start(){
        if (!isServer) return;
        
        _health = GetComponent<Dravirel.RPG.Enemies.EnemyHealth>();
        _aiBrain = GetComponent<AIBrain>();

        _health.OnDeath += HealthOnOnDeath;
    }

    /// <summary>
    /// The damage figures are ignored; only the fact of death is passed on.
    /// </summary>
    private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell) {
        NPCManager.Instance.SetNPCAsDead(this);
    }


    void Update() {

        if (!isServer) return;
        
        
        if (_animator != null) 
        {
            // Outside an invasion the animator is forced to idle parameters at normal speed.
            if (!InvasionManager.Instance.invasionInProgress)
            {
                _animator.speed = 1f;
                _animator.SetBool("Damage", false);
                _animator.SetFloat("Speed", 0);
                _animator.SetBool("Combat", false);
                _animator.SetBool("Attack", false);

            }
        }

        if (InvasionManager.Instance.invasionInProgress) {
            // Unfreeze is called only when the brain is frozen, not on every frame of the
            // invasion.
            if (_aiBrain.Frozen) _aiBrain.Unfreeze();
        } else {
            // The NPC is snapped back to point every frame with z forced to 0, so it cannot drift
            // while idle.
            transform.position = new Vector3(point.position.x, point.position.y, 0);
            _aiBrain.Freeze(false);
        }

    }
}
