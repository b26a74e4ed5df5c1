/*
 * Editor debug component that draws guide rays while selected and, each physics step, casts three
 * short rays to the right against the mask, logging what the ray from the object's own position
 * hits.
 */
using UnityEngine;

public class CombatRaycastTest : MonoBehaviour
{
    public float floatHeight;
    public float liftForce;
    public float damping;
    public LayerMask mask;
    void Start()
    {
        
    }

    void OnDrawGizmosSelected()
{
    // Draws 2 unit long red lines in front of the object
    Gizmos.color = Color.red;
    // Local right scaled to 2 units, so these guide lines turn with the object's rotation.
    Vector3 direction = transform.TransformDirection(Vector2.right) * 2;
    Gizmos.DrawRay(transform.position, direction);
    Gizmos.DrawRay((Vector3)new Vector2(transform.position.x, transform.position.y + 1), direction);
    Gizmos.DrawRay((Vector3)new Vector2(transform.position.x, transform.position.y - 0.5f), direction);
}

    void FixedUpdate()
    {
        // Each cast goes 2 units along world right; the other two start 5 units above and 5 units
        // below the object.
        RaycastHit2D hit1 = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector2.right, 2 , mask);
        RaycastHit2D hit2 = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y + 5), Vector2.right, 2 , mask);
        RaycastHit2D hit3 = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - 5), Vector2.right, 2 , mask);

        // Only the first hit is logged, and what is logged is the position of the hit object.
        if (hit1.collider != null) Debug.Log(hit1.transform.position);
    }
}
