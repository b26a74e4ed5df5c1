using Dravirel.AI;
using Dravirel.DefinitiveCombat;
using UnityEngine;

/// <summary>The invasion's invaders and the crystal they come for. An invader is a ground melee unit of the utility AI
/// (as the bandit kind) whose vision looks on the NPCs' and the crystal's layers; its attack box holds, beside the blow
/// that hurts heroes and NPCs, the mob hitter of the unit combat and its damager, which strike a unit on the crystal's
/// layer with the skill "invader-strike" (skills.tsv). The crystal's unit stands on that layer with the damageable that
/// the damager looks for and the animator that its hits play.</summary>
public static class WorldInvaders
{
    public const int CrystalLayer = 14;

    public static GameObject Invader(GameObject go)
    {
        go.AddComponent<Animator>();
        // They come for the crystal wherever the heroes are: their despawner is locked.
        go.AddComponent<Dravirel.Spawn.Despawner>().lockDespawn = true;
        // Its stats and health as the prefab holds them: a guard may look at it before it starts.
        var enemy = go.GetComponent<Dravirel.RPG.Enemies.Enemy>();
        (enemy.stats, enemy.health) = (go.GetComponent<Dravirel.RPG.Enemies.EnemyStats>(), go.GetComponent<Dravirel.RPG.Enemies.EnemyHealth>());
        WorldEnemyKinds.Brain(go, "GroundMeleeUtility", go.GetComponent<Dravirel.RPG.Enemies.EnemyStats>());
        var vision = go.GetComponent<VisionService>();
        vision.whatIsCrystal = 1 << CrystalLayer;
        vision.whatIsTarget = vision.whatIsCrystal | 1 << WorldNpcs.NpcLayer;
        vision.radius = 40f;
        var box = go.transform.Find("AttackBox").gameObject;
        var damager = box.AddComponent<NetworkDamager>();
        damager.unit = go.GetComponent<Unit>();
        var hitter = box.AddComponent<NetworkMobHitter>();
        hitter.identity = go.GetComponent<Mirror.NetworkIdentity>();
        hitter.networkDamager = damager;
        hitter.whatIsEnemy = 1 << CrystalLayer;
        hitter.skill = Object.FindObjectOfType<Dravirel.Game.MistsOfNoyah>().skillDatabase.skills.Find(s => s.ID == "invader-strike");
        return go;
    }

    public static void Crystal(GameObject crystal, GameObject prefabs)
    {
        LayerMask.SetLayerName(CrystalLayer, "Crystal");
        crystal.layer = CrystalLayer;
        crystal.AddComponent<NetworkDamageable>();
        crystal.AddComponent<Animator>();
        // The ally's health bar over the crystal, made on the in-game canvas from the game's ally bar prefab.
        var game = Object.FindObjectOfType<Dravirel.Game.MistsOfNoyah>();
        game.IngameCanvas ??= GameObject.FindGameObjectWithTag("IngameCanvas");
        if (game.HPAlly == null)
        {
            game.HPAlly = WorldScene.Prefab(prefabs, "HPAlly", typeof(RectTransform));
            var bar = game.HPAlly.AddComponent<Dravirel.Combat.UI.HealthBar>();
            bar.bar = WorldScene.Obj("Bar", game.HPAlly).AddComponent<UnityEngine.UI.Image>();
            bar.delayedBar = WorldScene.Obj("DelayedBar", game.HPAlly).AddComponent<UnityEngine.UI.Image>();
            bar.delayedBarTime = 0.1f;
        }
        var handler = crystal.AddComponent<Dravirel.DefinitiveCombat.UI.HealthBarHandler>();
        handler.point = WorldScene.Obj("HPBarPoint", crystal).transform;
        handler.point.localPosition = new Vector3(0f, 4f, 0f);
    }
}
