using Dravirel.Economy;
using Dravirel.UI.RPG;
using UnityEngine;

/// <summary>
/// The floating health bar of MONWorld's trees, ores and herbs: each gatherable prefab's GatherableHealthBarManager
/// spawns the combat UI's gathering bar on the in-game canvas at its pivot, which follows its hits and goes at its death.
/// </summary>
public static class WorldGatheringBar
{
    public static void Build(GameObject prefabs)
    {
        Object.FindObjectOfType<CombatUIConfig>().GatheringHPBar = WorldBuffs.FloatingBar(prefabs, "GatheringHPBar");
        foreach (var gatherable in prefabs.GetComponentsInChildren<Gatherable>(true))
        {
            var pivot = WorldScene.Obj("BarPivot", gatherable.gameObject);
            pivot.transform.localPosition = new Vector3(0, 2.5f, 0);
            gatherable.gameObject.AddComponent<GatherableHealthBarManager>().pivot = pivot.transform;
        }
    }
}
