using Dravirel.Combat;
using UnityEngine;

/// <summary>
/// A ground beast of the older combat chain past the wanderer, on the mobs' layer: its ground melee AI wanders and idles in
/// turns; its unit holds the health its older damageable shows, whose hit event sends it into its hit state facing the
/// attacker and plays its blood (the combat effect, played with the hit's direction as an animation event would), and whose
/// death event plays its death; its unit, struck down on the server, throws the drops its loot rolled (leather armour).
/// </summary>
public static class ChunkBoar
{
    public static void Build(GameObject prefabs)
    {
        var boar = WorldScene.Obj("Boar");
        boar.layer = ChunkCombat.MobLayer;
        boar.transform.position = new Vector3(110, -0.5f, 0);
        boar.AddComponent<Mirror.NetworkIdentity>();
        var unit = boar.AddComponent<Unit>();
        (unit.hp, unit.isNpc, unit.shouldHaveDespawner) = (200, true, false);
        // It walks where it is set, and players pass through it.
        boar.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        boar.AddComponent<BoxCollider2D>().isTrigger = true;
        boar.AddComponent<Animator>();
        var melee = boar.AddComponent<Dravirel.AI.GroundMelee>();
        melee.walkSpeed = 100;
        var fx = boar.AddComponent<CombatFX>();
        fx.particleObject = WorldScene.Prefab(prefabs, "BoarBlood", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        var damageable = boar.AddComponent<Damageable>();
        damageable.onHit ??= new HitEvent();
        damageable.onHit.AddListener(melee.ApplyHit);
        damageable.onHit.AddListener((damage, attacker) => fx.PlayFX(1));
        damageable.onDeath ??= new HitEvent();
        damageable.onDeath.AddListener((damage, attacker) => melee.Death());
        var loot = boar.AddComponent<Dravirel.Item.Loot>();
        loot.lootPoint = boar.transform;
        var items = Object.FindObjectOfType<Dravirel.Game.MistsOfNoyah>().itemDatabase.items;
        loot.loot.Add(new Dravirel.Item.LootConfig { item = items.Find(i => i.ID == "leather_armor"), chance = 100 });
        boar.SetActive(false);
    }
}
