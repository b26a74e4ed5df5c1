using Dravirel.MONRPG.Combat;
using Dravirel.RPG;
using UnityEngine;

/// <summary>The class prefabs' other attacks beside the ground combo: the fighters' (Vylat, Rhys, Allure) air combo
/// (two swings, states air_atk_1/2 while the animator's Grounded is off), crouching strike and the strike out of a dash
/// (state dash_atk on DashAtk), each clip switching its own hit box; Lance's air shot (his shot clip on Attack1).</summary>
public static class WorldHeroCombos
{
    public static void Build(Dravirel.MONNetwork.MONNetworkManager manager)
    {
        foreach (var hero in new[] { manager.Vylat, manager.Rhys, manager.Allure })
        {
            var controller = hero.GetComponent<Animator>().runtimeAnimatorController;
            controller.AddParameter("Grounded", AnimatorControllerParameterType.Bool);
            controller.AddParameter("DashAtk", AnimatorControllerParameterType.Trigger);
            var air = hero.AddComponent<CharacterAirMeleeCombo>();
            air.actionButton = "Attack";
            air.dropTime = 0.5f;
            for (int i = 1; i <= 2; i++)
                Clip(hero, controller, "air_atk_" + i, "AirCombo" + i, 15 * i, 1.5f, 0.2f, ("Attack" + i, AnimatorConditionMode.If, 0f), ("Grounded", AnimatorConditionMode.IfNot, 0f));
            var crouch = hero.AddComponent<CharacterCrouchMeleeCombo>();
            crouch.actionButton = "Attack";
            crouch.dropTime = 0.5f;
            hero.AddComponent<CharacterDashMeleeAttack>().extraSpeed = 2f;
            Clip(hero, controller, "dash_atk", "DashAtk", 25, 0.5f, 0f, ("DashAtk", AnimatorConditionMode.If, 0f));
        }
        var lance = manager.Lance.AddComponent<CharacterAirLanceCombo>();
        lance.actionButton = "Attack";
        lance.dropTime = 0.5f;
    }

    /// <summary>An attack state entered from any state, and its clip's hit box <paramref name="reach"/> in front of the
    /// hero, switched on at <paramref name="on"/> of the clip (the dash strike's at once: the dash carries the hero on).</summary>
    static void Clip(GameObject hero, RuntimeAnimatorController controller, string state, string box, float damage, float reach, float on,
        params (string, AnimatorConditionMode, float)[] conditions)
    {
        controller.AddState(state, 0.4f, false);
        controller.AddTransition(null, state, false, 0f, conditions);
        controller.AddTransition(state, "idle", true, 1f);
        var go = WorldScene.Obj(box, hero);
        go.transform.localPosition = new Vector3(reach, -0.5f, 0);
        var collider = go.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(3f, 3f);
        collider.enabled = false;
        var hitbox = go.AddComponent<Hitbox>();
        hitbox.damage = new DamageSource { damage = damage, statusPercentage = 100, type = DamageType.Physic, intent = DamageIntent.Damage };
        hitbox.targets = 1 << WorldCombat.EnemyLayer;
        hero.GetComponent<HitboxManager>().hitboxes.Add(new HitboxData { name = box, internalName = box, hitbox = hitbox });
        controller.AddEvent(state, on, nameof(AttackClips.HitboxOn), box);
        controller.AddEvent(state, 0.75f, nameof(AttackClips.HitboxOff), box);
    }
}
