/*
 * Editor-created affix asset holding an id, minimum tier, display name, prefix and weapon-only
 * flags, a chance defaulting to 100, and the passive documents it grants.
 */
using Dravirel.Passives;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Affix", menuName = "Passives/new Affix", order = 0)]
public class Affix : ScriptableObject
{
    public string id;
    public int minTier;

    public string Name => defaultName;
    public string defaultName;

    public bool isPrefix;
    public bool isWeaponOnly = false;

    public float chance = 100;


    public List<PassiveDocument> passives = new List<PassiveDocument>();
}
