/*
 * Sets its sensor's range on start and, after duration seconds, heals each Health inside the
 * sensor by 1000, then removes this component.
 */
using Dravirel.RPG;
using SensorToolkit;
using UnityEngine;

public class WaterShieldArea : MonoBehaviour
{

    public float duration = 10;
    public float range;

    public RangeSensor2D area;


    private void Start()
    {
        Invoke("OnShellEnd", duration);
        if (area != null) area.SensorRange = range;
    }

    private void OnShellEnd()
    {
        if (area != null) {
            foreach (var obj in area.DetectedObjects) {
                Health ally = obj.GetComponent<Health>();

                if (ally != null) {
                    ally.AddHP(1000.0f);
                }
            }
        }

        // Destroys only this component, not the game object.
        Destroy(this);
    }
}
