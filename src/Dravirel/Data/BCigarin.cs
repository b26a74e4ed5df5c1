/*
 * Defines a buff asset that, when used, registers a timed Retaliation buff with BuffManager,
 * triggers the Cigarin singleton's effect and optionally plays FX; its Remove callback does
 * nothing extra.
 */
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new CigarinBuff", menuName = "Buffs/BCigarin")]
    public class BCigarin : BaseBuff
    {
        public float duration;
        public GameObject particle;
        public AudioClip sfx;

        public override void Use()
        {
            BuffInfo buff = new BuffInfo(id, BuffArchetype.Retaliation, Remove, duration)
            {
                icon = icon,
                translationId = translationId,
                defaultDescription = defaultDescription,
                defaultName = defaultTitle
            };
            BuffManager.Instance.AddBuff(buff);
            Cigarin.Instance.UseCigarin();
            // FX play only when both the particle and the sound are assigned; if either is
            // missing, FX are skipped.
            if (particle != null && sfx != null)
            {
                BuffFXer.Instance.ShowFX(particle, sfx);
            }
        }

        public override void Remove()
        {
        }
    }
}
