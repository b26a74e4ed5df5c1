using System.Collections.Generic;
using Dravirel.City;
using Dravirel.RPG;
using UnityEngine;

/// <summary>The city lots as attackers meet them: each lot (the object with its Lot and BuildingHealth, tagged Lot)
/// carries the building's hurt box, which an enemy's attack box hurts, and the target that attackers aim at. The
/// towers' bolt flies on its own layer, which meets nothing on the default one: it passes over the buildings it flies
/// through (its own tower's among them) and hurts only the enemies.</summary>
public static class WorldLotHurt
{
    public const int BoltLayer = 12;

    public static void Build(IEnumerable<Lot> lots, GameObject bolt)
    {
        foreach (var lot in lots)
        {
            lot.gameObject.AddComponent<BuildingHurtbox>();
            lot.gameObject.AddComponent<BuildingTargetable>();
        }
        bolt.layer = BoltLayer;
        Physics2D.IgnoreLayerCollision(BoltLayer, 0);
    }
}
