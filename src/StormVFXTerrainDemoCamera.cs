/*
 * Demo fly camera that moves along its own right and forward axes from axis input while easing
 * toward a fixed height above whatever a downward raycast hits.
 */
using UnityEngine;

public class StormVFXTerrainDemoCamera : MonoBehaviour
{
    public float moveSpeed = 5.0f;

    public float height = 2.0f;

    [Space]
    public float acceleration = 10.0f;
    public float deceleration = 5.0f;

    private Vector3 velocity;

    void Start()
    {
        
    }

    void Update()
    {
        Vector2 input = new Vector2();
        input.x = Input.GetAxisRaw("Horizontal");
        input.y = Input.GetAxisRaw("Vertical");
        bool hasInput = input != Vector2.zero;

        Vector3 targetVelocity = Vector3.zero;

        RaycastHit hit;
        bool wasHit = Physics.Raycast(transform.position, Vector3.down, out hit);
        if (wasHit)
        {
            // The vertical target is the gap to the hover height: ground at 10, height 2 and
            // camera at 13 give -1.
            targetVelocity.y = hit.point.y + height - transform.position.y;
        }

        if (hasInput)
        {
            targetVelocity += transform.right * input.x;
            targetVelocity += transform.forward * input.y;
            // Normalizing after the input is added folds the height correction into a vector of
            // length moveSpeed.
            targetVelocity.Normalize();
            targetVelocity *= moveSpeed;

            velocity = Vector3.MoveTowards(velocity, targetVelocity, Time.deltaTime * acceleration);

        }
        else
        {
            velocity = Vector3.MoveTowards(velocity, targetVelocity, Time.deltaTime * deceleration);
        }

        Vector3 stepVelocity = velocity * Time.deltaTime;

        transform.position += stepVelocity;
    }
}
