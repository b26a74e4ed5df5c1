using UnityEngine;

/// <summary>The world scene "MONWorld": the managers, the network manager, the hero prefabs, the UI and the data
/// assets that the game's code finds, as Unity's loader would build them.</summary>
public static class WorldScene
{
    public static void Build()
    {
    }
}
