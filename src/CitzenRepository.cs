/*
 * When PXDice.GiveMe(chance) passes, picks an entry of citzens through PXDice.Range(0,
 * citzens.Count), instantiates it at the position and spawns it on the network.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Dravirel.Helpers;
using Dravirel.Economy;

public class CitzenRepository : MonoBehaviour
{
    public static CitzenRepository Instance;

    public float chance = 100;

    public List<GameObject> citzens = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }

    public void SpawnCitzen(Vector2 position)
    {
        if(PXDice.GiveMe(chance))
        {   
            // Any exception is caught and dropped, so, for example, an empty citzens list just
            // spawns nothing.
            try
            {
                NetworkServer.Spawn(Instantiate(citzens[PXDice.Range(0, citzens.Count)], position, Quaternion.identity));
            }
            catch(System.Exception)
            {

            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
