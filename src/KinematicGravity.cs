/*
 * Moves a Rigidbody2D vertically under scaled gravity each time gravity is called. It casts the
 * body along its rise or fall, stops it short of colliders and marks it grounded when a hit
 * surface is flat enough. The constructor builds the contact filter from the owning object's
 * layer, and velocity keeps accumulating across calls.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class KinematicGravity
{
    protected Vector2 targetVelocity;
    protected bool grounded;
    protected Vector2 groundNormal;
    
    protected Rigidbody2D rb2d;
    
    protected Vector2 velocity;
    
    public float minGroundNormalY = .65f;
    public float gravityModifier = 1f;
    
    protected ContactFilter2D contactFilter;
    /// <summary>
    /// Cast results land here, so a single cast reports at most 16 hits.
    /// </summary>
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[16];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(16);

    protected const float minMoveDistance = 0.001f;
    protected const float shellRadius = 0.01f;

    /// <summary>
    /// Triggers are excluded, and only layers that the owner's layer collides with in the physics
    /// settings are reported.
    /// </summary>
    public KinematicGravity(GameObject gameObject)
    {
        contactFilter.useTriggers = false;
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;
    }

    /// <summary>
    /// Works on the body and modifier passed in, not on the fields with the same names.
    /// </summary>
    public virtual void gravity(Rigidbody2D rb2d, float gravityModifier)
    {
        velocity += gravityModifier * Physics2D.gravity * Time.fixedDeltaTime;
      
        grounded = false;

        Vector2 deltaPosition = velocity * Time.fixedDeltaTime;

        // Only the vertical part of the step is moved, so horizontal velocity has no effect here;
        // for example, velocity (0,-5) at a 0.02 s step gives a move of 0.1 down.
        Vector2 moveAlongGround = Vector2.up * deltaPosition.y;

        bool up = true;
        
        float distance = moveAlongGround.magnitude;
        
        // Steps of 0.001 or less skip the cast but are still applied below.
        if (distance > minMoveDistance)
        {
            int count = rb2d.Cast(moveAlongGround, contactFilter, hitBuffer, distance + shellRadius);
        
            hitBufferList.Clear();
        
            for (int i = 0; i < count; i++)
            {
                hitBufferList.Add(hitBuffer[i]);
            }

            for (int i = 0; i < hitBufferList.Count; i++)
            {
                Vector2 currentNormal = hitBufferList[i].normal;
                
                // A normal with y above 0.65 counts as ground, which means a surface within about
                // 49 degrees of flat.
                if (currentNormal.y > minGroundNormalY)
                {
                    grounded = true;

                    if (up)
                    {
                        groundNormal = currentNormal;
                        // Zeroing x here means the projection below changes only vertical velocity
                        // for ground hits.
                        currentNormal.x = 0;
                    }
                }

                // Removes the part of velocity that points into the surface, so landing cancels
                // downward speed.
                float projection = Vector2.Dot(velocity, currentNormal);
               
                if (projection < 0)
                {
                    velocity -= projection * currentNormal;
                }

                // Shortens the move to the nearest hit minus the shell gap; in the example above,
                // a hit at 0.05 leaves a move of 0.04.
                float modifiedDistance = hitBufferList[i].distance - shellRadius;
                
                distance = modifiedDistance < distance ? modifiedDistance : distance;
            }
        }
        
        rb2d.position = rb2d.position + moveAlongGround.normalized * distance;
    }
    
    
}
