/*
 * Sets the Z rotation each frame from the game clock, scaled by speed.
 */
using UnityEngine;

using Dravirel.Time;

public class WheelCycle : MonoBehaviour
{
    public float speed = 300f;

    private void Start()
    {
        
    }

    public float ClockToRadian()
    {
        float time = TimeCounter.Instance.TimeInFloat;
        float pi = Mathf.PI;
        float hours = 60 * 12 / 60;
        return time * pi / hours;
    }

    void Update()
    {
        Quaternion rotation = new Quaternion();
        // Radians become degrees here: at time 12 this is pi radians, times 300 gives 54000
        // degrees.
        rotation.eulerAngles = new Vector3(0f, 0f, (180f / Mathf.PI) * ClockToRadian() * speed);

        transform.rotation = rotation;
    }
}
