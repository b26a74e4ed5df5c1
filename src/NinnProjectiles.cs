/*
 * Spawns elemental projectiles for a three-step combo and a crouch shot. The public entry points
 * pass a step number to NinnAttack, which takes facing from ninnTransform and the element from
 * stats. BuildArrow then instantiates that element's prefab and attaches a Hitbox and a Bullet.
 * Both are configured from the step's config entry, and the projectile is then launched.
 */
using System.Collections.Generic;
using Dravirel.RPG;
using UnityEngine;

/// <summary>
/// Per-step tuning; entry n-1 configures combo step n.
/// </summary>
[System.Serializable]
public class NinnProjectileConfig {
    public float baseDamage = 10;
    public float statusPercentage = 100;
    public float speed = 800;
    public float knockback = 4;
}


public class NinnProjectiles : MonoBehaviour {

    public Stats stats;
    public Transform arrowPoint;
    public Transform crouchPoint;
    public LayerMask targets;
    public Transform ninnTransform;
    
    [Header("Projectiles")]
    public List<GameObject> projectiles = new List<GameObject>();
    public List<GameObject> impacts = new List<GameObject>();

    public float timeAlive = 5;

    public List<NinnProjectileConfig> ninnProjectileConfigs = new List<NinnProjectileConfig>();


    void Start(){}
    void Update() { }

    void NinnAttack(int projectileCount, bool crouchAttack = false) {
        // Positive x scale fires right (1); zero or negative fires left (-1).
        float dir = ninnTransform.localScale.x;
        BuildArrow(stats.hasAuthority, projectileCount, stats.weaponElement, dir > 0 ? 1 : -1,crouchAttack);
    }



    public void BuildArrow(bool isCaster, int projectileCount,Elements element,int direction, bool crouchAttack = false) {
        
        // projectiles and impacts are indexed by the Elements value, so both lists must follow the
        // enum's order and cover every element used.
        GameObject go = Instantiate(projectiles[(int)element], crouchAttack ? crouchPoint.transform.position : arrowPoint.transform.position, Quaternion.identity);
        // Steps 2 and 3 flip the projectile vertically.
        if(projectileCount > 1) go.transform.localScale = new Vector3(1, -1, 1);

        Hitbox hitbox = go.AddComponent<Hitbox>();
        hitbox.element = element;
        // Step counts start at 1, so step 3 reads ninnProjectileConfigs[2] and needs at least
        // three entries.
        hitbox.damage = new DamageSource() {
            damage = ninnProjectileConfigs[projectileCount-1].baseDamage,
            intent = DamageIntent.Damage,
            percentaceOfTargetHealth = 0, 
            statusPercentage = ninnProjectileConfigs[projectileCount-1].statusPercentage,
            type = DamageType.Magic
        };
        hitbox.applyKnockback = true;
        hitbox.knockBackForce = ninnProjectileConfigs[projectileCount - 1].knockback;
        hitbox.targets = targets;

        Bullet bullet = go.AddComponent<Bullet>();
        // The name carries the step, e.g. NinnCombo2.
        bullet.skillName = "NinnCombo" + projectileCount;
        bullet.speed = ninnProjectileConfigs[projectileCount - 1].speed;
        bullet.projectileHit = impacts[(int)element];
        bullet.maxTimeToDestruction = timeAlive;
        bullet.usePool = false;

        // isCaster comes from stats.hasAuthority, so only the owning side launches as caster.
        bullet.Launch(direction,isCaster);
    }

    public void NinnAttack1() {
         NinnAttack(1);
    }
    
    public void NinnAttack2() {
        NinnAttack(2);
    }
    
    public void NinnAttack3() {
        NinnAttack(3);
    }
    
    public void CrouchAttack() {
        NinnAttack(1,true);
    }
}
