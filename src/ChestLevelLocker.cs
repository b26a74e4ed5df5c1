using UnityEngine;
using Dravirel.RPG;

public class ChestLevelLocker : MonoBehaviour
{
    public float minimumLevel;

    public GameObject chestObject;

    // Start is called before the first frame update
    void Start()
    {
        // Checked only once, at start, so reaching the level later does not reveal the chest. A
        // missing chestObject is ignored.
        if (Level.Instance.current < minimumLevel && chestObject != null)
        {
            chestObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
