/*
 * For each configured liquid, checks whether a circle around a point overlaps a collider on that
 * liquid's layer with its tag, and fires enter or exit only on the frame that state flips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Liquid
{
    public LayerMask liquidLayer;
    public string tag;
    public UnityEvent enter;
    public UnityEvent exit;
    public bool isInside;
    private bool buffer;

    public void Check(Transform liquidCheck, float checkRadius)
    {
        Collider2D bubbleCheck = Physics2D.OverlapCircle(liquidCheck.position, checkRadius, liquidLayer);
        isInside = false;
        if (bubbleCheck && bubbleCheck.gameObject.CompareTag(tag))
        {
            isInside = true;
        }

        // buffer holds the previous result, so each transition fires its event once rather than
        // every frame.
        if (buffer != isInside)
        {
            if (isInside)
                enter.Invoke();
            else exit.Invoke();
        }
        buffer = isInside;
    }
}
public class LiquidBehaviour : MonoBehaviour
{
    public Transform liquidCheck;
    public float checkRadius;
    public List<Liquid> liquids;
    void Update()
    {
        foreach (Liquid l in liquids)
        {
            l.Check(liquidCheck, checkRadius);
        }
    }
}
