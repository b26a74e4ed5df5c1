/*
 * Area effect that deals damage through its hitbox, tripling it while maximized and more than two
 * objects are sensed, and at high devotion levels also runs a second healing AOE. Each frame it
 * fortifies armor and magic armor when an authoritative Stats object is inside the devotion
 * sensor, at most once per 15 seconds. DevotionTimer must be called before the first Update,
 * because Devotion reads that timer.
 */
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using SensorToolkit;
using UnityEngine;

public class ConsecrationArea : MonoBehaviour
{

    public int devotionLevel = 3;

    public float baseDamage;

    private bool _maximized;

    [SerializeField]
    private Dravirel.RPG.Talents.AOE _aoe;

    [SerializeField]
    private Hitbox _hitbox;

    [SerializeField]
    private RangeSensor2D _sensor;

    public RangeSensor2D devotionSensor;

    private PXTimer _devotionTimer;

    public AOE mainAOE;
    public AOE devotionHealAOE;

    public void InitAOE()
    {
        mainAOE.useLeanPool = false;
        mainAOE.Init();

        // The heal AOE is used only above level 4, so the default of 3 sets up the main AOE alone;
        // CastAOE follows the same rule.
        if (devotionLevel > 4) {
            devotionHealAOE.useLeanPool = false;
            devotionHealAOE.Init();
        }
    }

    public void CastAOE()
    {
        mainAOE.useLeanPool = false;
        mainAOE.Cast();

        if (devotionLevel > 4) {
            devotionHealAOE.useLeanPool = false;
            devotionHealAOE.Cast();
        }
    }

    public void Init(float damage, bool maximized)
    {
        baseDamage = damage;

        _hitbox.damage.damage = baseDamage;
        _maximized = maximized;
    }

    public void SetDevotionHealHitbox(float baseHeal, float spell)
    {
        // Heal values are written only when the Devotion talent exists and is maximized; the heal
        // amount is stored in the hitbox's damage field.
        if ( Dravirel.RPG.Talents.Devotion.Instance != null && Dravirel.RPG.Talents.Devotion.Instance.Maximized ) {
            Hitbox healAfter = devotionHealAOE.GetComponent<Hitbox>();

            if (healAfter != null) {
                healAfter.damage.damage = baseHeal;
                healAfter.damage.statusPercentage = spell;
            }
        }
    }

    public void DevotionTimer()
    {
        _devotionTimer = new PXTimer();
    }

    public void Devotion()
    {
        if (devotionLevel < 1) return;

        foreach (var obj in devotionSensor.DetectedObjects) {
            if (obj != null) {
                Stats ally = obj.GetComponent<Stats>();

                if (ally != null) {
                    if (ally.hasAuthority) {
                        // The running timer limits the fortify to once per 15 seconds, however
                        // many allies are sensed.
                        if (!_devotionTimer.Waiting ) {

                            PlayerStatsStatus.Instance.Fortify(PlayerStat.Armor, 20, 20, AttributeType.Percentage, true);
                            PlayerStatsStatus.Instance.Fortify(PlayerStat.MagicArmor, 20, 20, AttributeType.Percentage, true);

                            _devotionTimer.StartTimer(15, false);
                        }

                    }
                }
            }
        }
    }

    void Update()
    {
        Devotion();

        // Recomputed every frame, so damage returns to base as soon as the condition ends; with
        // base 10 and three sensed objects while maximized, the hitbox deals 30.
        if ( _sensor.DetectedObjects.Count > 2 && _maximized) {
            _hitbox.damage.damage = baseDamage * 3;
        } else
            _hitbox.damage.damage = baseDamage;
    }
}
