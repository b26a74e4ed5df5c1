/*
 * Holds sun and moon objects, their lights and maximum intensities, but its Start and Update
 * bodies are empty.
 */
using UnityEngine;

public class HourLight : MonoBehaviour
{
    public GameObject sun;
    public GameObject moon;
    public Light sunLight;
    public float sunMax;
    public Light moonLight;
    public float moonMax;
    void Start()
    {
        
    }
    

    // Update is called once per frame
    void Update()
    {
        
    }
    
}
