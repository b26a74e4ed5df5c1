/*
 * Component whose Start and Update are both empty, so it has no behaviour.
 */
using UnityEngine;

public class PowerUpUIBehaviour : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
