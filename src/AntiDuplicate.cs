/*
 * Removes this object when its range sensor detects another AntiDuplicate with the same id that
 * started earlier, so of two matching copies only the older one survives.
 */
using System;
using System.Linq;
using Mirror;
using SensorToolkit;
using UnityEngine;

public class AntiDuplicate : MonoBehaviour
{
    public RangeSensor2D sensor;
    public string id;

    private string token;
    private float time;
    private bool destroyed;
    
    private void Start()
    {
        token = Guid.NewGuid().ToString();
        time = Time.time;
    }

    private void Update()
    {
        if (destroyed)
            return;
        
        if (sensor != null && sensor.DetectedObjects.Any())
        {
            // Example: two copies with the same id start at times 2.0 and 3.5. The 3.5 copy finds
            // one with a smaller time and destroys itself, while the 2.0 copy never matches.
            // Networked copies are removed only on the server, and the destroyed flag stops a
            // second destroy before Unity removes the object.
            if (sensor.DetectedObjects.Where(o => o.GetComponent<AntiDuplicate>() != null).Select(o => o.GetComponent<AntiDuplicate>()).FirstOrDefault(a => a.token != token && a.time < time && a.id == id) != null)
            {
                var netId = GetComponent<NetworkIdentity>();
                if (netId != null)
                {
                    if (netId.isServer == true)
                    {
                        destroyed = true;
                        NetworkServer.Destroy(gameObject);
                    }
                }
                else
                {
                    destroyed = true;
                    Destroy(gameObject);
                }
            }
        }
    }
}
