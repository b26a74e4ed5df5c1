/*
 * Draws a wire sphere at this object's position in the editor whenever showGizmo is set.
 */
using UnityEngine;

public class Rope2DCircleGizmo : MonoBehaviour
{
    //gizmo properties
    public bool showGizmo = true;
    public float gizmoRadius = 50f;
    public Color gizmoColor = Color.blue;

    private void OnDrawGizmos()
    {
        if (showGizmo)
        {
            Gizmos.color = gizmoColor;
            // The radius scales with the x scale only, so a radius of 50 at scale 0.02 draws a
            // sphere of radius 1.
            Gizmos.DrawWireSphere(transform.position, gizmoRadius * transform.localScale.x);
        }
    }
}
