/*
 * Points the shape-module sprite of a particle system and of its direct children at one sprite,
 * then stops the root system and returns it.
 */
using UnityEngine;

namespace Dravirel.RPG
{
    public class StatusParticleSpawner
    {
        public static ParticleSystem AdaptSprite(GameObject _fx, Sprite sprite)
        {
            ParticleSystem p = _fx.GetComponent<ParticleSystem>();

            if (p != null)
            {
                var part = p.shape;
                part.sprite = sprite;
            }
            Transform fx = _fx.transform;

            // Only direct children are updated; deeper descendants keep their sprite.
            for (int i = 0; i < fx.childCount; i++)
            {
                ParticleSystem ps = fx.GetChild(i).gameObject.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    var part = ps.shape;
                    part.sprite = sprite;
                }
            }
            p.Stop();

            return p;
        }
    }
}
