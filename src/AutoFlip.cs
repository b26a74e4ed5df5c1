/*
 * Copies the local scale of watchTransform onto this object and each of its direct children
 * whenever a PXInterval raises OnInterval; Update checks that interval every frame.
 */
using Dravirel.Helpers;
using UnityEngine;

public class AutoFlip : MonoBehaviour
{
    public Transform watchTransform;

    private PXInterval _flipInterval;


    void Start()
    {
        _flipInterval = new PXInterval(.001f);
        _flipInterval.OnInterval += Flip;
        _flipInterval.StartInterval();
    }

    void Update()
    {
        _flipInterval.Evaluate();
    }

    void Flip()
    {
        // Nothing is copied until watchTransform is assigned.
        if (watchTransform == null) return;

        var newScale = watchTransform.localScale;

        transform.localScale = newScale;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localScale = newScale;
        }
    }
}
