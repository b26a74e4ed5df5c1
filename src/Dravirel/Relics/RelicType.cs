/*
 * Lists relic effect kinds in the same order as RelicStatType, so both run from 0 to 11.
 */
namespace Dravirel.Relics
{
    public enum RelicType
    {
        IncreaseHP,
        IncreaseMana,
        IncreaseAttack,
        IncreaseMagicAttack,
        IncreaseArmor,
        IncreaseMagicArmor,
        IncreaseCritical,
        IncreaseCDR,
        IncreaseGatheringPower,
        IncreaseMoveSpeed,
        IncreaseFishingPower,
        IncreaseAttackSpeed
    }
}
