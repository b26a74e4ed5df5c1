using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{
    [SerializeField]
    private float SmoothOnX = .3f;

    [SerializeField]
    private float SmoothOnY = .3f;

    private Vector3 cameraPosition = Vector3.zero;

    [SerializeField]
    private Transform target;

    /// <summary>
    /// Smoothstep at t=0.3 gives 0.216, so each fixed step covers about 21.6% of the remaining gap.
    /// </summary>
    void FixedUpdate()
    {
        // Smooth just on x and y, we still want to stay at original position on Z
        cameraPosition = new Vector3(
          Mathf.SmoothStep(transform.position.x, target.transform.position.x, SmoothOnX),
          Mathf.SmoothStep(transform.position.y, target.transform.position.y, SmoothOnY));
    }

    // Use LateUpdate instead of Update so the player is on the final position
    void LateUpdate()
    {
        // Z is always placed at -10, since the two-argument Vector3 leaves z at 0.
        transform.position = cameraPosition + (Vector3.forward * -10);
    }
}
