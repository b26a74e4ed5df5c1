/*
 * Runs a melee enemy's behaviour on the server only, switching a state machine between the Walk
 * and Chasing components on the same object. Targeter's OnTarget event passes a spotted Transform
 * to ViewEnemy, which starts a chase. Each Update first decides whether to abandon the chase and
 * then ticks the state machine, while FixedUpdate forwards the physics tick.
 */
using Mirror;
using UnityEngine;
using TordeVel.AI;
using TordeVel.AI.StateMachine;
using TordeVel.AI.StateMachine.GroundMelee;
using Dravirel.DefinitiveCombat;
using System;
using Dravirel.RPG;

public class AIGroundMelee : NetworkBehaviour
{
    private TordeVel.AI.StateMachine.StateMachine stateMachine;
    private Animator animator;
    private Unit unit;
    private NetworkDamageable damageable;
    private Animator anim;

    private Targeter targeter;
    private Walk walk;
    private Chasing chasing;


    /// <summary>
    /// Nothing is set up on clients, so stateMachine stays null there and each callback must keep
    /// returning early.
    /// </summary>
    private void Start() {
        if(!isServer) {
            return;
        }

        stateMachine = new TordeVel.AI.StateMachine.StateMachine();
        
        walk = GetComponent<Walk>();
        chasing = GetComponent<Chasing>();

        stateMachine.ChangeState(walk);

        targeter = GetComponent<Targeter>();
        targeter.OnTarget += ViewEnemy;
    }

    void Update() {
        if(!isServer) {
            return;
        }

        GiveUpChase();

        stateMachine.Update();
    }

    private void GiveUpChase() {
        // States are compared by runtime type. This runs before stateMachine.Update, so a dropped
        // chase hands this frame's update to Walk.
        if(stateMachine.currentState.GetType().Equals(chasing.GetType())) {
            if(chasing.target != null) {
                if(Vector2.Distance(transform.position, chasing.target.transform.position) > chasing.giveUpDistance) {
                    stateMachine.ChangeState(walk);
                }
            }else {
                stateMachine.ChangeState(walk);
            }
        }
    }

    private void ViewEnemy(Transform target) {
        // A target seen while already chasing is ignored, so the first target is kept until the
        // chase ends.
        if(!stateMachine.currentState.GetType().Equals(chasing.GetType())) {
            chasing.target = target;
            stateMachine.ChangeState(chasing);
        }
    }

    void FixedUpdate() {
        if(!isServer) {
            return;
        }
        
        stateMachine.FixedUpdate();
    }
}
