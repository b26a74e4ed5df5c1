/*
 * Base component for familiar skill effects: subclasses override ApplyEffect and call Fx by name
 * through Invoke. Fx spawns the pooled fx object at the local Stats position, schedules its
 * despawn after five seconds and plays any ParticleSystem or AudioSource on it; with no fx set it
 * does nothing.
 */
using Lean.Pool;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class IFamiliarEffect : MonoBehaviour
{
    public GameObject fx;
    
    public virtual void ApplyEffect(float power, float secondaryPower)
    {

    }

    protected void Fx()
    {
        if (fx != null)
        {
            GameObject spawned = LeanPool.Spawn(fx, Stats.Instance.transform.position, Quaternion.identity);
            LeanPool.Despawn(spawned, 5);
            var hasPS = spawned.GetComponent<ParticleSystem>();
            var hasAudioSource = spawned.GetComponent<AudioSource>();
            if (hasPS != null)
            {
                hasPS.Play();
            }
            if (hasAudioSource != null)
            {
                hasAudioSource.Play();
            }
        }        
    }
}
}
