/*
 * Each frame, the child particle systems are re-simulated from time zero up to a shrinking time,
 * so they appear to run backwards from startTime.
 */
using UnityEngine;

/// <summary>
/// A very very simple reverse ParticleEmitter.
/// Attach this where a ParticleSystem is placed.
/// </summary>
public class RewindParticleSystemSuperSimple : MonoBehaviour
{
    //-- Fields ----------------------------

    public float startTime = 2.0f;

    public float simulationSpeedScale = 1.0f;

    ParticleSystem[] particleSystems;

    float[] simulationTimes;

    void Initialize()
    {
        // Collected once, on the first enable; inactive children and systems added later are left
        // out, and at least one system must exist because the first is indexed directly.
        particleSystems = GetComponentsInChildren<ParticleSystem>(includeInactive: false);
        simulationTimes = new float[particleSystems.Length];
    }

    void OnEnable()
    {
        if (particleSystems == null)
        {
            Initialize();
        }

        for (int i = 0; i < simulationTimes.Length; i++)
        {
            simulationTimes[i] = 0.0f;
        }
        particleSystems[0].Simulate(startTime, true, false, true);
    }

    void Update()
    {
        particleSystems[0].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        for (int i = particleSystems.Length - 1; i >= 0; i--)
        {
            var bckp_useAutoRandomSeed = particleSystems[i].useAutoRandomSeed;
            // A fixed seed makes each re-simulation produce the same particles, so only their age
            // changes between frames; the setting is restored after simulating.
            particleSystems[i].useAutoRandomSeed = false;

            particleSystems[i].Play(withChildren: false);

            float delta = particleSystems[i].main.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            simulationTimes[i] -= delta * particleSystems[i].main.simulationSpeed * simulationSpeedScale;

            // With startTime 2 and unit speeds, 0.5 s after enabling, the system shows its state
            // at 1.5 s; once below zero it is cleared.
            float time = startTime + simulationTimes[i];
            particleSystems[i].Simulate(time, withChildren: false, restart: false, fixedTimeStep: true);

            particleSystems[i].useAutoRandomSeed = bckp_useAutoRandomSeed;

            if (time < 0)
            {
                particleSystems[i].Play(withChildren: false);
                particleSystems[i].Stop(withChildren: false, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }
}
