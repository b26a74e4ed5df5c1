/*
 * Protective area that keeps adding shell to authoritative Health objects inside its sensor while
 * a timer runs. As a dome it times itself for 120 seconds and applies the shell every frame.
 * Otherwise Init must be called with a duration, and Update starts a new tick coroutine each time
 * the previous one has finished.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using Dravirel.Helpers;
using Dravirel.RPG;
using SensorToolkit;
using UnityEngine;

public class HeavenShieldArea : MonoBehaviour
{
    public bool isVerommusDome;
    public RangeSensor2D sensor;

    public CoroutineHandle handle;

    private PXTimer counter;

    public void Start()
    {
        if (isVerommusDome) {
            Init(120);
            // CancelWith ties the coroutine to this object, so destroying the object stops the
            // loop.
            Timing.RunCoroutine(VerommusDome().CancelWith(gameObject));
        }
    }

    public void Init(float timer)
    {
        sensor.gameObject.SetActive(true);
        counter = new PXTimer();
        counter.StartTimer(timer, false);
    }

    void Update()
    {
        if (isVerommusDome) return;

        // Tick applies the shell once and then waits 0.5 seconds, so it counts as running for that
        // half second; a new one starts only afterwards, which gives roughly two applications per
        // second.
        if (!handle.IsRunning) {
            if (counter.Waiting) {
                handle = Timing.RunCoroutine(Tick());
            }
        }
    }

    public IEnumerator<float> Tick()
    {
        foreach (var obj in sensor.DetectedObjects) {
            Health ally = obj.GetComponent<Health>();

            if (ally != null) {
                if (ally.hasAuthority) {
                    // This path passes false to ProtectByHeavenShield, while the dome passes true.
                    Stats.Instance.ProtectByHeavenShield(false);
                    ally.AddShell(50000, 0.5f);
                }
            }
        }

        yield return Timing.WaitForSeconds(.5f);
    }

    public IEnumerator<float> VerommusDome()
    {
        while (counter.Waiting) {

            foreach (var obj in sensor.DetectedObjects) {
                Health ally = obj.GetComponent<Health>();

                if (ally != null) {
                    if (ally.hasAuthority) {
                        Stats.Instance.ProtectByHeavenShield(true);
                        ally.AddShell(50000, 0.5f);
                    }
                }
            }

            // The loop exits when the timer ends, or is stopped when the game object is destroyed.
            yield return 0;
        }
    }

}
