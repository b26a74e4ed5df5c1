using System.Collections.Generic;
using Mirror;
using SensorToolkit;
using UnityEngine;

/// <summary>The Kraken's stun bubble, cast in its rage (at 40% of its health or less) beside the chaos bubbles: it rises
/// from the deep swaying, and a hero who touches it is stunned for 3 s while it bursts.</summary>
public static class WorldBossKrakenStun
{
    public static void Build(Kraken kraken, GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "StunBubble", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(Animator));
        var touch = go.AddComponent<RangeSensor2D>();
        touch.SensorRange = 1.5f;
        touch.DetectsOnLayers = ~(1 << WorldEnemies.EnemyLayer);
        touch.EnableTagFilter = true;
        touch.AllowedTags = new[] { "Player" };
        var bubble = go.AddComponent<StunBubble>();
        bubble.explodeFeedback = go.AddComponent<MoreMountains.Feedbacks.MMFeedbacks>();
        kraken.bubbles.Add(new BubbleRecord { chance = 100f, prefab = go, onlyOnRageMode = true });
    }
}
