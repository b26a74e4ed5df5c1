/*
 * Limits footstep handling to one pass per soundRate seconds and raises OnGrassFootstep when the
 * touched collider is tagged Grass.
 */
using UnityEngine;

public class FootstepChecker : MonoBehaviour {

    // Parametros
    public float soundRate = 0.05f;

    public float lastStep;


    void Start () {
        lastStep = Time.time;
    }
	
    private void Footsteps(Collider2D collision)
    {
        // With the default 0.05 s, a contact at time 1.03 after a step at 1.00 is skipped.
        if (Time.time >= lastStep + soundRate)
        {
            Debug.Log("<size='23'>BIRINA</size>");

            if (collision.CompareTag("Grass"))
            {
                Debug.Log("<size='23'>GRAMA BIRINA</size>");
                if(OnGrassFootstep != null) OnGrassFootstep();
            }

            lastStep = Time.time;
        }
    }

    public event Footstep OnGrassFootstep;
    public delegate void Footstep();
}
