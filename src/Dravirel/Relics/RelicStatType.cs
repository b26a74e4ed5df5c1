/*
 * Lists the stats a relic can affect, implicitly numbered from HP = 0 to AttackSpeed = 11.
 */
namespace Dravirel.Relics
{
    public enum RelicStatType
    {
        HP,
        Mana,
        Attack,
        MagicAttack,
        Armor,
        MagicArmor,
        Critical,
        CDR,
        GatheringPower,
        MoveSpeed,
        FishingPower,
        AttackSpeed
    }
}
