/*
 * Talent that, while unlocked, raises the player's move speed by a percentage for each burning
 * object its sensor detects, rebuilding that modifier every frame.
 */
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using SensorToolkit;
using UnityEngine;

public class BurningAround : Talent
{

    public RangeSensor2D sensor;

    /// <summary>
    /// Speed gain per burning target by talent level; Evaluate interpolates between keys, so level
    /// 3 gives 8 for each burning target.
    /// </summary>
    private AnimationCurve speedGainPerTalentLevelCurve = new AnimationCurve(
        new Keyframe(1 , 5),
        new Keyframe(2 , 6),
        new Keyframe(3 , 8),
        new Keyframe(4 , 10),
        new Keyframe(5 , 15)
    );

    private AttributeModifier _speedModifier;

    public override void Start()
    {
        base.Start();

        _speedModifier = new AttributeModifier(0, "BurningAround", AttributeType.Percentage);
    }

    public override void Init(Dravirel.MONNetwork.Core.NoyahID noyahID)
    {
        base.Init(noyahID);
    }

    public override void Update()
    {
        base.Update();

        if (!init) return;
        if (!isUnlocked) return;

        float modValue = 0f;
        // Removing the old modifier first keeps the bonus from stacking frame after frame, and
        // when nothing is burning nothing is re-added, so the bonus drops to zero.
        Stats.Instance.moveSpeed.RemoveModifier("BurningAround");

        foreach (var obj in sensor.DetectedObjects) {
            Burning isBurning = obj.GetComponent<Burning>();

            if (isBurning != null) {

                if (isBurning.isBurning) {
                    // Example at level 3 with two burning targets: modValue becomes 8 + 8 = 16.
                    modValue += speedGainPerTalentLevelCurve.Evaluate(currentLevel);
                }
            }
        }

        if (modValue > 0) {
            _speedModifier.value = modValue;
            Stats.Instance.moveSpeed.AddModifier(_speedModifier);
        }
    }

}
