using Dravirel.RPG.Enemies;
using UnityEngine;

/// <summary>
/// Removes this object once the linked witch health reports death, checking every frame.
/// </summary>
public class CaldrounDisabler : MonoBehaviour
{
    public EnemyHealth witchHealth;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (witchHealth != null)
        {
            if (witchHealth.isDead)
            {
                Destroy(gameObject);
            }
        }
    }
}
