/*
 * On start, builds one button per saved world. It reads the list from PersistenceManager,
 * instantiates worldPrefab under this transform for each non-null entry, passes the world's name,
 * index, id and seed to NewWorld.Build, and wires the button click to TestWorld.
 */
using Dravirel.Game;
using UnityEngine;
using UnityEngine.Events;

public class InstantiateWorldButtons : MonoBehaviour
{
    public GameObject worldPrefab; // Assign a prefab in the inspector

    void Start()
    {
        var worlds = PersistenceManager.GetWorldList();
        if (worlds != null)
        {
            for (int i = 0; i < worlds.Length; i++)
            {
                var world = worlds[i];
                if (world == null)
                    continue;
                // Instantiate the world prefab and set its parent to this object
                
                GameObject instantiatedWorld = Instantiate(worldPrefab, transform,false);
                // Names use the array index, so skipped null entries leave gaps, for example
                // world0 then world2.
                instantiatedWorld.name = "world"+i;
                Debug.Log(instantiatedWorld);
                NewWorld newWorld = instantiatedWorld.GetComponent<NewWorld>();
                newWorld.Build(world.name,i,world.id,world.seed);
                newWorld.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(newWorld.TestWorld);
            }
        }
    }
}
