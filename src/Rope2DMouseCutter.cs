/*
 * Destroys this object while the right mouse button is held or pressed over its collider.
 */
using UnityEngine;

public class Rope2DMouseCutter : MonoBehaviour
{

    private void OnMouseOver()
    {
        if (Input.GetMouseButton(1) || Input.GetMouseButtonDown(1))
        {
            Destroy(gameObject);
        }
    }
}
