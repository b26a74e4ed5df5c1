/*
 * Scene-wide settings for status effects: tick times, cold slow and stun values, and the particle
 * prefabs and buff sound each effect uses. Other code reads them through the static Instance.
 * Instance is set in Start, so reads before this object's Start find it unset or pointing at an
 * earlier instance.
 */
using UnityEngine;

public class StatusConfigs : MonoBehaviour
{
    public static StatusConfigs Instance;

    [Header("Generic")]
    public float dotTickTime = 1f;
    public float shellGenericTime = 10f;


    [Header("Burning")]
    public GameObject burningParticle;
    public float burningTickTime = 1.5f;


    [Header("Paralyze")]
    public GameObject stunParticle;
    public GameObject sleepParticle;


    [Header("Poison")]
    public GameObject poisonParticle;


    [Header("Cold")]
    public GameObject coldParticle;
    public GameObject deepColdParticle;
    /// <summary>
    /// The two cold levels hold separate slow values, and by default the second is twice the first.
    /// </summary>
    public float cold1Slow = 20f;
    public float cold2Slow = 40f;
    public float cold3StunDuration = 3f;


    [Header("Splendor")]
    public GameObject splendorParticle;


    [Header("Status Fortifing")]
    public AudioSource buffSound;
    public GameObject fortifyArmorParticle;
    public GameObject fortifyAttackParticle;
    public GameObject fortifyAttackSpeedParticle;
    public GameObject fortifyCDRParticle;
    public GameObject fortifyCriticalParticle;
    public GameObject fortifyHPParticle;
    public GameObject fortifyMagicArmorParticle;
    public GameObject fortifyMagicAttackParticle;
    public GameObject fortifyManaParticle;


    private void Start()
    {
        Instance = this;
    }
}
