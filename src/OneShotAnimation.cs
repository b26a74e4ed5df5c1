/*
 * PlayAnimation turns the named Animator parameter on (true or 1) or off (false or 0).
 * isAnimatorParameterBoolean chooses SetBool or SetFloat, so it must match the parameter's type in
 * the Animator.
 */
using UnityEngine;

public class OneShotAnimation : MonoBehaviour
{
    public string animatorParameter;
    public bool isAnimatorParameterBoolean;
    public Animator animator;

    public void PlayAnimation(bool run) {
        if(run) {
            if(isAnimatorParameterBoolean) {
                animator.SetBool(animatorParameter, true);
            } else {
                animator.SetFloat(animatorParameter, 1f);
            }
        } else {
            if(isAnimatorParameterBoolean) {
                animator.SetBool(animatorParameter, false);
            } else {
                animator.SetFloat(animatorParameter, 0f);
            }
        } 
    }
}
