/*
 * Holds the familiar prefabs and finds one by the id on its Familiar component, returning the
 * first match or null; prefabs without a Familiar are skipped. FamiliarBag reads the list, and
 * FamiliarOwner uses the static instance that is set in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class FamiliarDatabase : MonoBehaviour
{
    public static FamiliarDatabase instance;
    public List<GameObject> familiars = new List<GameObject>();
    
    private void Start()
    {
        instance = this;
    }

    public GameObject GetFamiliar(string id)
    {
        foreach (var prefab in familiars)
        {
            var familiar = prefab.GetComponent<Familiar>();
            if (familiar != null)
            {
                if (familiar.id == id)
                {
                    return prefab;
                }
            }
        }

        return null;
    }
}
}
