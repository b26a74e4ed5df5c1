/*
 * Defines a buff asset that registers a timed buff and sets the LiquidController's air capacity to
 * folego, refilling current air to that value. Remove is handed to BuffInfo as the callback, and
 * it puts maximum air back to defaultAir.
 */
using Dravirel.MONGeneral.Movement;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new GillPotion", menuName = "Buffs/BGillPotion")]
    public class BGillPotion : BaseBuff
    {
        public float folego;
        public float duration;
        public GameObject particle;
        public AudioClip sfx;

        public override void Use()
        {
            BuffInfo buff = new BuffInfo(id, BuffArchetype.CDR, Remove, duration)
            {
                icon = icon,
                translationId = translationId,
                defaultDescription = defaultDescription,
                defaultName = defaultTitle
            };
            BuffManager.Instance.AddBuff(buff);
            // Both maximum and current air are set, so the bonus applies at once with a full
            // supply; for example, folego 30 gives 30 of 30.
            LiquidController.Instance.maxAir = folego;
            LiquidController.Instance.currentAir = folego;
            if (particle != null && sfx != null)
            {
                BuffFXer.Instance.ShowFX(particle, sfx);
            }
        }

        public override void Remove()
        {
            LiquidController.Instance.maxAir = LiquidController.Instance.defaultAir;
        }
    }
}
