/*
 * Counts the first death of each enemy id toward a Steam achievement progress stat. Start
 * subscribes to the EnemyHealth death event. On death, the handler needs Steam, the save instance
 * and an id. It then records the id in one of four save dictionaries and increments the matching
 * stat.
 */
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using UnityEngine;

public class SpecificMobKillerAchievement : MonoBehaviour
{
    public bool isHeroic;
    public bool isThief;
    public bool isFaction;
    private EnemyHealth _health;
    public string id;

    // Start is called before the first frame update
    void Start()
    {
        _health = GetComponent<EnemyHealth>();
        _health.OnDeath += HealthOnOnDeath;
    }
    
    /// <summary>
    /// Flags are checked in order: thief before faction, and faction before heroic. Heroic only
    /// chooses between the hboss and nboss lists when neither of the first two is set.
    /// </summary>
    private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
    {
        if (!SteamManager.Initialized) return;
        if (NoyahSave.Instance == null) return;
        if (id == null) return;

        if (isThief)
        {
            // The ContainsKey check makes later kills of the same id do nothing, so each id raises
            // its stat at most once.
            if (!NoyahSave.Instance.achievementStats.thief.ContainsKey(id))
            {
                NoyahSave.Instance.achievementStats.thief.Add(id, true);
                NoyahAchievements.Instance.IncrementProgressStat("thief",1);
            }
            return;
        }
        if (isFaction)
        {
            if (!NoyahSave.Instance.achievementStats.faction.ContainsKey(id))
            {
                NoyahSave.Instance.achievementStats.faction.Add(id, true);
                NoyahAchievements.Instance.IncrementProgressStat("faction",1);
            }
            return;
        }

        if (isHeroic)
        {
            if (!NoyahSave.Instance.achievementStats.hboss.ContainsKey(id))
            {
                NoyahSave.Instance.achievementStats.hboss.Add(id,true);
                NoyahAchievements.Instance.IncrementProgressStat("hboss",1);
            }
        }
        else
        {
            if (!NoyahSave.Instance.achievementStats.nboss.ContainsKey(id))
            {
                NoyahSave.Instance.achievementStats.nboss.Add(id,true);
                NoyahAchievements.Instance.IncrementProgressStat("nboss",1);
            }
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
