/*
 * Assembles an enemy by adding components to this GameObject. Build adds each missing networking,
 * stats, health, UI, status-effect and hit component, skipping any already present. AddFighterAI
 * attaches AIFighter, creates its four sensors from prefabs as children and adds a ground-check
 * child. AddFighterAI expects a Ground_Chasing component to be present already.
 */
using BehaviorDesigner.Runtime;
using Mirror;
using Dravirel.TALSAREL.Brains;
using Dravirel.TALSAREL.States;
using Dravirel.Combat;
using Dravirel.City;
using Dravirel.TALSAREL;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.UI.RPG;
using UnityEngine;
using SensorToolkit;
using Dravirel.MONNetwork.Core;

public class MobCreator : MonoBehaviour
{
    [Header("General Data")]
    public Material flashMaterial;

    /// <summary>
    /// Set only when Build creates the health bar pivot, and then reused as the damage popup pivot.
    /// </summary>
    private Transform hpPivot;

    [Header("AI Fighter Data")]
    public GameObject sensorAttack;
    public GameObject sensorBorderDetection;
    public GameObject sensorJump;
    public GameObject vision;




    public void Build()
    {
        if (GetComponent<NetworkIdentity>() == null) gameObject.AddComponent<NetworkIdentity>();
        if (GetComponent<NetworkTransform>() == null) gameObject.AddComponent<NetworkTransform>();
        // The NetworkAnimator is bound to the Animator found on this same object, if there is one.
        if (GetComponent<NetworkAnimator>() == null) gameObject.AddComponent<NetworkAnimator>().animator = GetComponent<Animator>();

        
        if (GetComponent<Archetypes>() == null) gameObject.AddComponent<Archetypes>();
        if (GetComponent<NoyahID>() == null) gameObject.AddComponent<NoyahID>();
        if (GetComponent<EnemyStats>() == null) gameObject.AddComponent<EnemyStats>();
        if (GetComponent<EnemyHealth>() == null) gameObject.AddComponent<EnemyHealth>();
        if (GetComponent<Enemy>() == null) gameObject.AddComponent<Enemy>();

        


        if (GetComponent<EnemyHealthBarManager>() == null)
        {
            var manager = gameObject.AddComponent<EnemyHealthBarManager>();
            var go = new GameObject();
            go.name = "HPBarPivot";
            go.transform.parent = transform;
            go.transform.position = Vector3.zero;
            // localPosition is set last, so the pivot ends up at the parent's origin.
            go.transform.localPosition = Vector3.zero;
            manager.pivot = go.transform;
            hpPivot = go.transform;
        }
        // Build must create the health bar manager before this line for hpPivot to be set. If the
        // manager already existed, the popup gets whatever hpPivot held, which is null on first
        // use.
        if (GetComponent<DamagePopupManager>() == null) gameObject.AddComponent<DamagePopupManager>().pivot = hpPivot;
        if (GetComponent<EnemyReward>() == null) gameObject.AddComponent<EnemyReward>();
        if (GetComponent<Flash>() == null)
        {
            var flash = gameObject.AddComponent<Flash>();
            // Tuned for a single brief flash that uses the flashMaterial from this creator.
            flash.flashTimes = 1;
            flash.timeToFlash = .01f;
            flash.timeToDefaultMaterial = .15f;
            flash.flashDelay = .01f;
            flash.flashMaterial = flashMaterial;
        }


        if (GetComponent<Burning>() == null) gameObject.AddComponent<Burning>();
        if (GetComponent<Stun>() == null) gameObject.AddComponent<Stun>();

        
        if (GetComponent<StatsModifier>() == null) gameObject.AddComponent<StatsModifier>();
        if (GetComponent<PXKnockback>() == null) gameObject.AddComponent<PXKnockback>();
        if (GetComponent<MobHurtBox>() == null) gameObject.AddComponent<MobHurtBox>();
    }

    public void AddFighterAI()
    {
        // An existing AIFighter is reused, but each call instantiates new sensor copies and a new
        // ground-check object.
        if (GetComponent<AIFighter>() == null) gameObject.AddComponent<AIFighter>();

        AIFighter mob = gameObject.GetComponent<AIFighter>();

        // Each prefab is spawned as a child, then its localPosition is zeroed so it sits at the
        // mob's origin rather than the world origin.
        mob.attackSensor = Instantiate(sensorAttack, Vector3.zero, Quaternion.identity, transform).GetComponent<Sensor>();
        mob.borderSensor = Instantiate(sensorBorderDetection, Vector3.zero, Quaternion.identity, transform).GetComponent<Sensor>();
        mob.jumpSensor = Instantiate(sensorJump, Vector3.zero, Quaternion.identity, transform).GetComponent<Sensor>();
        mob.vision = Instantiate(vision, Vector3.zero, Quaternion.identity, transform).GetComponent<Sensor>();

        mob.attackSensor.transform.localPosition = Vector3.zero;
        mob.borderSensor.transform.localPosition = Vector3.zero;
        mob.jumpSensor.transform.localPosition = Vector3.zero;
        mob.vision.transform.localPosition = Vector3.zero;

        var go = new GameObject();
        go.name = "Ground Check";
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;

        mob.groundCheck = go.transform;
        mob.groundCheckRadius = 1f;
        mob.timeWalkingOnIdle = 2f;
        mob.timeStoppedOnIdle = 2f;
        mob.timeToNextAttack = .75f;





        // GetComponent returns null when Ground_Chasing is missing, and this assignment then
        // throws, so that component must be added first.
        GetComponent<Ground_Chasing>().borderSensor = mob.borderSensor;
    }
}
