/*
 * Test 2D character controller. Update turns horizontal input into -1, 0 or 1 and handles jumping.
 * FixedUpdate checks the ground, feeds the animator, applies horizontal velocity, flips the sprite
 * to face the direction of movement and flags high falls.
 */
using UnityEngine;

public class PlayerTest : MonoBehaviour
{
    public float maxSpeed = 10f;
    public bool facingRight = true;

    Animator anim;
    Rigidbody2D rb;

	public bool grounded;
	public Transform groundCheck;
	public float groundRadius = 0.5f;
	public LayerMask whatIsGround;
	public float jumpForce = 700f;

	public bool highground;

	float move;
    float rawMove;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        rawMove = Input.GetAxisRaw("Horizontal");


        // Dead zone of 0.2: an input of -0.5 becomes -1 and 0.1 becomes 0, so speed is either full
        // or none.
        if (Mathf.Abs(rawMove) >= 0.2f)
        {
            if (rawMove > 0)
            {
                move = 1;
            }
            else
            {
                move = -1;
            }
        }
        else
        {

                move = 0;

        }
        Debug.Log("Raw " + rawMove);
        Debug.Log("Final " + move);

		// grounded comes from the last FixedUpdate ground check, and the jump is a single upward
		// force.
		if(grounded && Input.GetButtonDown("Jump")){
			rb.AddForce(new Vector2(0f, jumpForce));
		}
    }

    void FixedUpdate()
    {
		    grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, whatIsGround);
            anim.SetBool("Grounded", grounded);

		    // Vertical speed is halved before it reaches the animator.
		    anim.SetFloat("VSpeed", rb.velocity.y/2);

			anim.SetFloat("Speed", Mathf.Abs(move));

            // Horizontal velocity is left alone while the landing_high state plays, so input
            // cannot steer during that landing.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("landing_high") ) {
                rb.velocity = new Vector2(move * maxSpeed, rb.velocity.y);
            }
            if (move > 0 && !facingRight)
            {
                Flip();
            } else if (move < 0 && facingRight)
            {
                Flip();
            }

			HighGround();
    }

    void Flip()
    {
        facingRight = !facingRight;
        Vector3 theScale = transform.localScale;
        // Negating the x scale mirrors the whole transform.
        theScale.x *= -1;
        transform.localScale = theScale;
    }

	void HighGround () {
		// Falling faster than 30 units per second sets the flag; HGReset clears it.
		if (rb.velocity.y < -30) {
			highground = true;
			anim.SetBool("Highground", true);
		}
	} 
	void HGReset () {
		highground = false;
		anim.SetBool("Highground", false);
	}
}
