/*
 * On leaving this animator state, zeroes the hero's vertical velocity and keeps its horizontal
 * speed.
 */
using UnityEngine;

public class atkAirStopImpulse : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        HeroControllerManager hCtrl = animator.gameObject.GetComponent<HeroControllerManager>();

        hCtrl.rb2d.velocity = new Vector2(hCtrl.rb2d.velocity.x, 0f);
    }
}
