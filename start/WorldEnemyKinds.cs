using System.IO;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.TALSAREL;
using Dravirel.TALSAREL.Brains;
using UnityEngine;

/// <summary>The enemy kinds of each AI family the code holds, put on the mob prefabs of Assets/Data/enemies.tsv by
/// their "brain" column: the TALSAREL brains with their states and sensors; the other families (utility AI, behaviour
/// trees, state machines) with the parts their code reads. Each kind keeps the common enemy body of WorldEnemies.Mob
/// (health, rewards, hurt box, body box).</summary>
public static class WorldEnemyKinds
{
    /// <summary>Adds the kind's AI; answers the TALSAREL brain (whose vision and ground check the caller sets) or null.</summary>
    public static AIBrain Brain(GameObject go, string kind, EnemyStats stats)
    {
        switch (kind)
        {
            case "Fighter":
                var fighter = go.AddComponent<AIFighter>();
                fighter.attackSensor = WorldEnemies.Sensor(go, "AttackSensor", 2f);
                fighter.timeToNextAttack = 1f;
                Attacks(go, stats, "Attack");
                return fighter;
            case "Charger":
                var charger = go.AddComponent<AICharger>();
                charger.chargingSensor = WorldEnemies.Sensor(go, "ChargingSensor", 10f);
                charger.timeWalkingOnIdle = charger.timeStoppedOnIdle = 2f;
                charger.timeCharging = 0.5f;
                charger.timeStopCharger = 0.5f;
                return charger;
            default:
                throw new InvalidDataException("No brain " + kind);
        }
    }

    /// <summary>The animator's attack (bool <paramref name="param"/>, state "Attack") and damage states; the attack's clip
    /// switches on a box in front of the enemy that hurts the hero.</summary>
    static void Attacks(GameObject go, EnemyStats stats, string param)
    {
        var controller = new RuntimeAnimatorController();
        controller.AddState("Idle", 1f, true);
        controller.AddParameter(param, AnimatorControllerParameterType.Bool);
        controller.AddParameter("Damage", AnimatorControllerParameterType.Bool);
        controller.AddState("Attack", 0.6f, false);
        controller.AddState("Damage", 0.4f, false);
        controller.AddEvent("Attack", 0.4f, nameof(MobAttackClips.BoxOn), "AttackBox");
        controller.AddEvent("Attack", 0.9f, nameof(MobAttackClips.BoxOff), "AttackBox");
        controller.AddTransition("Idle", "Attack", false, 0f, (param, AnimatorConditionMode.If, 0f));
        controller.AddTransition(null, "Damage", false, 0f, ("Damage", AnimatorConditionMode.If, 0f));
        controller.AddTransition("Attack", "Idle", true, 1f);
        controller.AddTransition("Damage", "Idle", true, 1f, ("Damage", AnimatorConditionMode.IfNot, 0f));
        go.GetComponent<Animator>().runtimeAnimatorController = controller;
        go.AddComponent<MobAttackClips>();

        var box = WorldScene.Obj("AttackBox", go);
        box.layer = WorldEnemies.EnemyLayer;
        box.transform.localPosition = new Vector3(-1.5f, 0, 0);
        var collider = box.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(3f, 1.5f);
        collider.enabled = false;
        var damager = box.AddComponent<HurtDamager>();
        damager._stats = stats;
        damager.hurtsOnlyAllies = false;
        damager.applyKnockback = true;
    }
}

/// <summary>The curves of an enemy's attack clips: they switch its attack box on and off (Unity keeps them as clip data).</summary>
public class MobAttackClips : MonoBehaviour
{
    public void BoxOn(string box) => transform.Find(box).GetComponent<Collider2D>().enabled = true;

    public void BoxOff(string box) => transform.Find(box).GetComponent<Collider2D>().enabled = false;
}
