/*
 * Test enemy that, when L is pressed, plays its death animation and spawns a death particle at a
 * random point inside a box around itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnmTEST : MonoBehaviour
{
    Animator myAnim;
    Rigidbody2D myRigibody;
	public GameObject deathParticle;
    BoxCollider2D myCol;

    public Vector3 boxPos;
	public Vector3 boxSize;
	public float boxborder;

	private Vector3 realBoxSize;

	void Awake() {
		// Shrinks the box by boxborder on every axis; for example, size (4, 2, 0) with a border of
		// 0.5 gives (3.5, 1.5, -0.5).
		realBoxSize = boxSize-Vector3.one*boxborder;
	}
    // Start is called before the first frame update
    void Start()
    {
        myAnim = GetComponent<Animator>();
        myRigibody = GetComponent<Rigidbody2D>();
        myCol = GetComponent<BoxCollider2D>();

		boxPos = myCol.transform.position;
		boxSize = new Vector3(myCol.size.x,myCol.size.y,0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
			Debug.Log("Morreu!");
            StartCoroutine(Death());
        }
    }

    IEnumerator Death()
    {
            myAnim.SetBool("Death", true);

			// Each offset is drawn within plus or minus realBoxSize and then halved, so with
			// realBoxSize.x at 3.5 the particle lands within 1.75 of boxPos on x.
			Vector3 pos = boxPos + new Vector3(
				Random.Range(-realBoxSize.x, realBoxSize.x), 
				Random.Range(-realBoxSize.y, realBoxSize.y), 
				Random.Range(-realBoxSize.z, realBoxSize.z)) * 0.5f;
			Instantiate(deathParticle, pos, Quaternion.identity);

            // Waits one frame and ends; the Death bool stays set.
            yield return null;
    }
}
