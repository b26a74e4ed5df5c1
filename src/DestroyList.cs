/*
 * Destroys every GameObject in its list whenever DoIt is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyList : MonoBehaviour
{
    public List<GameObject> DestroyObjects;

    public void DoIt()
    {
        foreach (var item in DestroyObjects) {
            Destroy(item);
        }
    }
}
