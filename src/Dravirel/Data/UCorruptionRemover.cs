/*
 * A usable buff asset that asks the Corruption singleton to remove amount of corruption, 500 by
 * default. It registers nothing, so Remove stays the empty base version.
 */
using Dravirel.Corruption;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new CorruptionRemover", menuName = "Buffs/CorruptionRemover", order = 0)]
    public class UCorruptionRemover : BaseBuff
    {
        public int amount = 500;

        public override void Use()
        {
            base.Use();
            Corruption.Corruption.Instance.RequestCorruptionRemoval(amount);
        }
    }
}
