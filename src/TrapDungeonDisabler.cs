/*
 * Each frame, shows and enables this trap's sprite and collider when the current room cluster's
 * affixes at its level include one with this id, and hides both otherwise. If no
 * RoomClusterManager exists, neither is changed.
 */
using System;
using System.Linq;
using Mirror;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using UnityEngine;

public class TrapDungeonDisabler : MonoBehaviour
{
    public string id = "extratrap";
    private SpriteRenderer _renderer;
    private Collider2D _collider;

    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if(RoomClusterManager.Instance != null)
        {
            if(RoomClusterManager.Instance.currentCluster != null)
            {
                try
                {
                    // Any exception from this lookup, such as a missing list entry, is swallowed
                    // and treated as no match.
                    if (RoomClusterManager.Instance.currentCluster.affixes[RoomClusterManager.Instance.currentCluster.level].affixes.FirstOrDefault(a => a != null && a.id == id) != null)
                    {
                        if (_renderer != null) _renderer.enabled = true;
                        if (_collider != null) _collider.enabled = true;
                        return;
                    }
                }
                catch (Exception e)
                {
                    
                }
            }
            // Reached when there is no current cluster, no matching affix, or the lookup threw.
            if(_renderer != null) _renderer.enabled = false;
            if(_collider != null) _collider.enabled = false;
        }
    }
}
