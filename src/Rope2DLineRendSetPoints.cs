/*
 * Each frame stretches a two-point line across the hinge, from 1.15 times its anchor to the
 * mirrored point.
 */
using UnityEngine;

public class Rope2DLineRendSetPoints : MonoBehaviour
{
    private LineRenderer lineRenderer;

    private void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    private void Update()
    {
        lineRenderer.SetPosition(0, GetComponent<HingeJoint2D>().anchor*1.15f);
        // Negating the anchor puts the second point opposite the first, symmetric about zero.
        lineRenderer.SetPosition(1, -1f * GetComponent<HingeJoint2D>().anchor*1.15f);
    }
}
