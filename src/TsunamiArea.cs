/*
 * Slowing area: Init turns on the sensor and starts a timer and a coroutine. Once per second until
 * the timer stops, the coroutine applies a "Tsunami" move speed reduction to each sensed
 * StatsModifier on the server.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using Dravirel.Helpers;
using Dravirel.RPG;
using SensorToolkit;
using UnityEngine;

public class TsunamiArea : MonoBehaviour
{
    public RangeSensor2D sensor;
    public float movespeedEffect;

    private PXTimer counter;

    public void Init(float timer, float movespeed)
    {
        sensor.gameObject.SetActive(true);
        counter = new PXTimer();
        counter.StartTimer(timer, false);
        movespeedEffect = movespeed;

        Timing.RunCoroutine(Tick());
    }

    public IEnumerator<float> Tick()
    {
        while (counter.Waiting) {
            foreach (var obj in sensor.DetectedObjects) {
                StatsModifier enemy = obj.GetComponent<StatsModifier>();

                if (enemy != null) {
                    if (enemy.isServer) {
                        // The speed is passed negated, so Init with 30 adds -30.
                        enemy.AddMoveSpeedModifier("Tsunami", -movespeedEffect, 1, false);
                    }
                }
            }
            yield return Timing.WaitForSeconds(1);
        }
    }

}
