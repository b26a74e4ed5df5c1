/*
 * Each frame tests whether a circle at waterCheck overlaps the water layer, and it invokes
 * waterContact or waterExit only when that result changes.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnderWater : MonoBehaviour
{
    public Transform waterCheck;
    public LayerMask whatIsWater;
    public float waterCheckRadius;
    public bool isUnderWater;
    bool buffer;
    public float breathDuration;
    public UnityEvent waterContact;
    public UnityEvent waterExit;

    private void Start() {
        // Seeding buffer from the inspector value means no event fires on the first frame when
        // that value already matches.
        buffer = isUnderWater;
    }
    private void Update() {
        isUnderWater = Physics2D.OverlapCircle(waterCheck.position, waterCheckRadius, whatIsWater);
        if(buffer != isUnderWater){
            if(isUnderWater)
                waterContact.Invoke();
            else waterExit.Invoke();
        }    
        buffer = isUnderWater;
    }
}
