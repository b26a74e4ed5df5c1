using System.Collections.Generic;

/// <summary>
/// Progress behind the achievements, shared by every character (saved under "ameta"). Each map
/// holds the ids already counted, so a repeat never counts twice.
/// </summary>
[System.Serializable]
public class AchievementMetadata
{
    public Dictionary<string, bool> bestiary = new Dictionary<string, bool>();
    public Dictionary<string, bool> blueprints = new Dictionary<string, bool>();
    public Dictionary<string, bool> foods = new Dictionary<string, bool>();
    public Dictionary<string, bool> drinks = new Dictionary<string, bool>();
    public Dictionary<string, bool> potions = new Dictionary<string, bool>();
    public Dictionary<string, bool> tier10 = new Dictionary<string, bool>();
    public Dictionary<string, bool> enchant = new Dictionary<string, bool>();
    public Dictionary<string, bool> fishes = new Dictionary<string, bool>();
    public Dictionary<string, bool> nboss = new Dictionary<string, bool>();
    public Dictionary<string, bool> hboss = new Dictionary<string, bool>();
    public Dictionary<string, bool> thief = new Dictionary<string, bool>();
    public Dictionary<string, bool> faction = new Dictionary<string, bool>();

    public int wood;
    public int ore;
    public int village;

    public bool killCuca;
    public bool killIceBoss;
    public bool killHellBoss;
    public bool killJungleBoss;
    public bool killKraken;
    public bool killVerommus;

    /// <summary>
    /// Veromus opens once the five other bosses have fallen.
    /// </summary>
    public bool CanDoVerommus => killCuca && killIceBoss && killHellBoss && killJungleBoss && killKraken;
}
