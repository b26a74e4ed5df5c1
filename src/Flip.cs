/*
 * Sets the x scale to -1 when the given point lies left of this object and to 1 otherwise, using
 * facingLeft so the scale changes only on a switch.
 */
using UnityEngine;

public class Flip : MonoBehaviour
{
    public bool facingLeft = true;

    public void FlipTo(Vector2 pos)
    {
        var scale = transform.localScale;
        if (transform.position.x > pos.x)
        {
            if (facingLeft)
            {
                scale.x = -1f;
                facingLeft = false;
            }
        }
        else
        {
            if (!facingLeft)
            {
                scale.x = 1f;
                facingLeft = true;
            }
        }
        transform.localScale = scale;
    }
}
