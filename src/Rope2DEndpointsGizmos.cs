/*
 * Marks an endpoint in the Scene view with a solid sphere and adds a wire outline of the same
 * radius when the object is selected.
 */
using UnityEngine;

public class Rope2DEndpointsGizmos : MonoBehaviour
{
    //gizmo properties
    public float gizmoRadius = 0.1f;
    public Color baseColor = Color.white;
    public Color selectingColor = Color.green;

    private void OnDrawGizmos()
    {
        Gizmos.color = baseColor;
        Gizmos.DrawSphere(transform.position, gizmoRadius);
    }

    /// <summary>
    /// This is drawn over the solid sphere, so selection shows as an outline in selectingColor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = selectingColor;
        Gizmos.DrawWireSphere(transform.position, gizmoRadius);
    }
}
