/*
 * Appends nine familiars to the database's list in a fixed order, each built by
 * WorldBuffs.Familiar from the shared prefab root with a lower-case id, a display title and the
 * type of its effect.
 */
using Dravirel.Familiars;
using UnityEngine;

/// <summary>The familiars beside the wisp, each prefab with the effect its skill casts on the owner.</summary>
public static class WorldFamiliars
{
    public static void Build(GameObject prefabs, FamiliarDatabase database)
    {
        // Nothing here checks for an id already in the list, so running Build twice on one
        // database adds every familiar again.
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "belvinix", "Belvinix", typeof(BelvinixHealth)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "burpee", "Burpee", typeof(BurpeeSpellPower)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "cryon", "Cryon", typeof(CryonShell)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "ghoul", "Ghoul", typeof(GhoulDrain)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "jinn", "Jinn", typeof(JinnArmor)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "pixie", "Pixie", typeof(PixieDOT)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "salamander", "Salamander", typeof(SalamanderAttack)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "shade", "Shade", typeof(ShadeCDR)));
        database.familiars.Add(WorldBuffs.Familiar(prefabs, "undine", "Undine", typeof(UndineManaHeal)));
    }
}
