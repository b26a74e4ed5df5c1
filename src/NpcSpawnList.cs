/*
 * Empty MonoBehaviour whose Start and Update callbacks run no code.
 */
using UnityEngine;

public class NpcSpawnList : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
