/*
 * Base component with empty Spawn and Despawn hooks for subclasses to override, plus an IsSpawned
 * flag.
 */
using UnityEngine;

public class ISpawnnable : MonoBehaviour
{
    public bool IsSpawned;

    public virtual void Spawn()
    {

    }

    public virtual void Despawn()
    {

    }
}
