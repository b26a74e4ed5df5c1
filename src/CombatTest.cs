/*
 * Test combat input for the player: each frame it reads the dash, skill and attack keys and drives
 * animator parameters. A dash spawns an effect and shakes the camera, and attack clicks step
 * through a three-part combo based on the animator's current state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatTest : MonoBehaviour
{
    Animator myAnim;
    public bool isAttacking;
    private HeroControllerManager _heroController;

	[Range(0f, 0.5f)]
	public float attackTimer;
	CameraShake cameraShake;

	public GameObject dashParticle;

	public bool midCombo;
    private void Start()
    {
        myAnim = GetComponent<Animator>();
        _heroController = GetComponent<HeroControllerManager>();
		cameraShake = GetComponent<CameraShake>();
    }
    private void Update()
    {
		Dash();
		// Starts a new coroutine every frame; it finishes at once unless a skill key went down
		// this frame.
		StartCoroutine(SkillReset());
		Attack();
	}
    void Attack() {
        // The combo advances only from the state now playing: atk_1 queues Attack2, atk_2 queues
        // Attack3, a click during atk_3 is ignored, and any other state starts Attack1.
        if(Input.GetMouseButtonDown(0)) {
            if (myAnim.GetCurrentAnimatorStateInfo(0).IsName("atk_1")) {
                myAnim.SetTrigger("Attack2");
            } else if (myAnim.GetCurrentAnimatorStateInfo(0).IsName("atk_2")) {
                myAnim.SetTrigger("Attack3");
            } else if (myAnim.GetCurrentAnimatorStateInfo(0).IsName("atk_3")) {
                //do nothing
            } else myAnim.SetTrigger("Attack1");
        }

        

    }
	IEnumerator SkillReset() {

		// A pressed key raises its animator bool for 0.2 seconds and then clears it. Later key
		// checks run after that wait, in a later frame where GetKeyDown is false, so if two keys
		// go down together only the first in this order fires.
		if (Input.GetKeyDown(KeyCode.Q)){
			myAnim.SetBool("Skill1", true);
			yield return new WaitForSeconds(0.2f);
			myAnim.SetBool("Skill1", false);
		}
		if (Input.GetKeyDown(KeyCode.C)){
			myAnim.SetBool("Skill2", true);
			yield return new WaitForSeconds(0.2f);
			myAnim.SetBool("Skill2", false);
		}
		if (Input.GetKeyDown(KeyCode.R)){
			myAnim.SetBool("Skill3", true);
			yield return new WaitForSeconds(0.2f);
			myAnim.SetBool("Skill3", false);
		}
		if (Input.GetKeyDown(KeyCode.F)){
			myAnim.SetBool("Skill4", true);
			yield return new WaitForSeconds(0.2f);
			myAnim.SetBool("Skill4", false);
		}
		if (Input.GetKeyDown(KeyCode.T)){
			myAnim.SetBool("Transformation", true);
			yield return new WaitForSeconds(0.2f);
			myAnim.SetBool("Transformation", false);
		}
	}

	void Dash() {
		if(Input.GetKeyDown(KeyCode.LeftShift)) {
			// The effect spawns at the hero controller's position and rotation.
			Instantiate(dashParticle, _heroController.transform.position, _heroController.transform.rotation);
			cameraShake.ShakeCamera();
		}
	}
}
