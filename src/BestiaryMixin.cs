using Dravirel.Rooms.Dungeons;
using Dravirel.RPG.Enemies;
using UnityEngine;

/// <summary>
/// Carries no behaviour; both Unity callbacks are empty.
/// </summary>
public class BestiaryMixin : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    private void Update()
    {
        
    }
}
