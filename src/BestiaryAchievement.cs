/*
 * Records a killed enemy's translationId in the save's bestiary dictionary and adds 1 to the
 * bestiary progress stat the first time that id is seen.
 */
using Dravirel.Network;
using Dravirel.Rooms.Dungeons;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using UnityEngine;

public class BestiaryAchievement : MonoBehaviour
{
    private Enemy _enemy;
    private EnemyHealth _enemyHealth;

    private void Start()
    {
    }

    private void EnemyHealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
    {
        // Runs only when Steam is initialized, a save exists and _enemy is set; the ContainsKey
        // check keeps repeat kills of the same kind from counting twice.
        if (SteamManager.Initialized && NoyahSave.Instance != null && _enemy != null)
        {
            if (!NoyahSave.Instance.achievementStats.bestiary.ContainsKey(_enemy.translationId))
            {
                NoyahSave.Instance.achievementStats.bestiary.Add(_enemy.translationId, true);
                NoyahAchievements.Instance.IncrementProgressStat("bestiary", 1);
            }
        }
    }

    void Update()
    {
    }
}
