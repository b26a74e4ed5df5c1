/*
 * Moves the object with the arrow keys at moveSpeed units per second. Left and right move along x;
 * up and down move along y, or along z when movementIs3D is set. The sprite is flipped to face the
 * way the x position moved since the last frame.
 */
using UnityEngine;

public class SSTSampleMovement : MonoBehaviour
{
    public float moveSpeed = 1f;
    private Transform t;
    Vector3 lastFrame;

    public SpriteRenderer spriteRenderer;

    public bool movementIs3D;

    // Start is called before the first frame update
    void Start()
    {
        t = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // _bool is always true, so each comparison below is the same as testing movementIs3D
        // alone.
        bool _bool = true;
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            t.position += new Vector3(-moveSpeed * Time.deltaTime, 0f, 0f);
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            t.position += new Vector3(moveSpeed * Time.deltaTime, 0f, 0f);
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            if (movementIs3D == _bool)
            {
                t.position += new Vector3(0f, 0f, moveSpeed * Time.deltaTime);
            }
            else
            {
                t.position += new Vector3(0f, moveSpeed * Time.deltaTime, 0f);
            }
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            if (movementIs3D == _bool)
            {
                t.position += new Vector3(0f, 0f, -moveSpeed * Time.deltaTime);
            }
            else
            {
                t.position += new Vector3(0f, -moveSpeed * Time.deltaTime, 0f);
            }
        }

        // Facing changes only when x changed, so vertical moves keep the last facing. Any other
        // script moving the object along x also flips it.
        if (t.position.x < lastFrame.x)
        {
            spriteRenderer.flipX = true;
        }
        if (t.position.x > lastFrame.x)
        {
            spriteRenderer.flipX = false;
        }

        // lastFrame starts at the zero vector, so the first frame compares against the origin.
        lastFrame = t.position;
    }
}
