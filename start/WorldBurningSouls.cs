using Dravirel.RPG;
using Dravirel.RPG.Misc;
using Dravirel.RPG.Talents;
using UnityEngine;

/// <summary>The trinket proc Burning Souls in a hero's proc container, beside Hurricane: with its trinket worn and a level
/// in it, K from a full proc meter casts it (the hero is locked and immune a moment) and it fires a soul bolt forward.
/// The bolt's impact caster leaves an impact where its hit box strikes.</summary>
public static class WorldBurningSouls
{
    public static void Build(GameObject hero, GameObject prefabs)
    {
        var container = hero.GetComponent<TalentManager>().procContainer;
        var proc = WorldScene.Obj("BurningSoulsProc", container.gameObject).AddComponent<BurningSouls>();
        (proc.id, proc.name, proc.launchBulletDelay) = (21, "burning_souls", 0.3f);
        proc.CastFX = WorldScene.Obj("CastFX", proc.gameObject).AddComponent<MoreMountains.Feedbacks.MMFeedbacks>();
        proc.bullet = WorldHeroClasses.Projectile(prefabs, "SoulBolt");
        var hitbox = proc.bullet.AddComponent<Hitbox>();
        hitbox.damage = new DamageSource { statusPercentage = 150, type = DamageType.Magic, intent = DamageIntent.Damage };
        hitbox.targets = 1 << WorldCombat.EnemyLayer;
        var bullet = proc.bullet.AddComponent<Bullet>();
        (bullet.skillName, bullet.speed, bullet.projectileHit) = ("burning_souls", 500, WorldHeroClasses.Impact(prefabs));
        proc.bullet.AddComponent<ImpactCaster>().impact = WorldHeroClasses.Impact(prefabs);
    }
}
