/*
 * Snaps this object to the target's position in LateUpdate; target must be assigned.
 */
using UnityEngine;

public class StormVFXTerrainDemoFollowTargetPosition : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void LateUpdate()
    {
        transform.position = target.position;
    }
}
