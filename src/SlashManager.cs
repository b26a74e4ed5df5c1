/*
 * Returns a slash object for an element, using the enum's integer value as the index into the
 * list.
 */
using Dravirel.RPG;
using System.Collections.Generic;
using UnityEngine;

public class SlashManager : MonoBehaviour
{
    public List<GameObject> slashes = new List<GameObject>();

    public GameObject GetSlashByElement(Elements element)
    {
        return slashes[(int)element];
    }

    
}
