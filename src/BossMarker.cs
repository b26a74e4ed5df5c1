/*
 * Marks the active boss. It publishes itself as Instance and takes the first child of the object
 * tagged BossHP as its health bar. That bar shows the boss name while the Stats.Instance object is
 * within 600 units, and it is hidden when the boss is destroyed. On the server it also sets the
 * boss's mythic loot from the current room cluster.
 */
using DG.Tweening;
using Mirror;
using Dravirel.Economy;
using Dravirel.Rooms.Dungeons;
using Dravirel.RPG.Enemies;
using Dravirel.RPG;
using Dravirel.SpawnSystem;
using Dravirel.UI.RPG;
using UnityEngine;

public class BossMarker : NetworkBehaviour
{
    public static BossMarker Instance;
    public string bossName = "Tobin Marlowe";
    public float normalizedBossHp
    {
        get
        {
            return _health.Normalized;
        }
    }

    public EnemyHealth _health;

    public GameObject bar;

    private void Awake()
    {
        _health = GetComponent<EnemyHealth>();
        Instance = this;
        bar = GameObject.FindWithTag("BossHP").transform.GetChild(0).gameObject;
    }

    private void Start()
    {
        if (isServer)
        {
            var loot = GetComponent<MobLoot>();
            if (loot != null)
            {
                if (RoomClusterManager.Instance.currentCluster != null)
                {
                    if (RoomClusterManager.Instance.currentCluster.IsMythic)
                    {
                        // Mythic loot is one below the cluster level, so a level 3 mythic cluster
                        // gives 2.
                        loot.Networkmythic = RoomClusterManager.Instance.currentCluster.level - 1;
                        Debug.Log("Setou loot mitico!");
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (bar != null)
        {
            bar.SetActive(false);
        }

        Instance = null;
    }

    private void Update()
    {
        if (bar != null)
        {
            if (Stats.Instance != null)
            {
                // Both branches set the name, so the bar carries the right boss whenever it
                // appears; at exactly 600 units it is hidden.
                if (Vector2.Distance(Stats.Instance.transform.position, transform.position) >= 600)
                {
                    bar.GetComponent<FloatingHealthBar>().SetBossName(bossName);
                    bar.SetActive(false);
                }
                else
                {
                    bar.GetComponent<FloatingHealthBar>().SetBossName(bossName);
                    bar.SetActive(true);
                }
            }
        }
    }
}
