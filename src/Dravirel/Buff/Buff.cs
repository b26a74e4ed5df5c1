/*
 * Holds one live buff: a data asset, the unit it came from, the unit it acts on, and the effects
 * built from that asset. The constructor calls Build, which stamps an expiry time from the asset's
 * duration and creates one effect per listed entry through EffectFactory. Apply and Renew then
 * forward to every effect while the buff has not expired, and Remove forwards once. With
 * networkBuff set, only timing and FX run and all effect work is skipped. Sound and particles are
 * throttled by the asset's FXTime.
 */
using System;
using System.Collections.Generic;
using Dravirel.Buff.Factories;
using Dravirel.Buff.Scriptable;
using UnityEngine;

namespace Dravirel.Buff
{
    using Time = UnityEngine.Time;
    [Serializable]
    public class Buff
    {
        public Scriptable.Buff data;
        public Unit origin;
        public Unit target;
        public float lastFXTime = 0;
        
        public List<Effect> effects = new List<Effect>();

        public ParticleSystem particle;

        public float expireDate;

        public bool active;

        public bool networkBuff;

        public GameObject FXInstance;
        
        public AudioSource audioSource;

        public Buff(Scriptable.Buff data, Unit origin, Unit target)
        {
            this.data = data;
            this.origin = origin;
            this.target = target;
            
            Build();
        }

        public void Build()
        {
            active = true;
            
            // With Time.time at 30 and a duration of 10, expireDate is 40, and Expired turns true
            // once the clock passes 40.
            expireDate = Time.time + data.duration;
            
            // When Build is reached from the constructor, networkBuff still holds its default
            // false, so effects are always created on that path.
            if (networkBuff)
            {
                return;
            }
            
            for (int i = 0; i < data.effects.Count; i++)
            {
                var effect = EffectFactory.Create(data.effects[i]);
                
                // Effects are built with the target first and the origin second.
                effect.Build(target, origin);
                
                effects.Add(effect);
            }
        }

        public void Apply()
        {
            // An expired buff does nothing at all, not even FX. Remove does not look at expiry,
            // only at active.
            if (Expired()) return;
            
            PlayFX();

            if (networkBuff)
            {
                return;
            }
            
            for (int i = 0; i < effects.Count; i++)
            {
                var effect = effects[i];

                if (effect != null)
                {
                    effect.Apply();
                }
            }
        }

        public void Renew()
        {
            if (Expired()) return;
            
            PlayFX();

            if (networkBuff)
            {
                return;
            }
            
            for (int i = 0; i < effects.Count; i++)
            {
                var effect = effects[i];

                if (effect != null)
                {
                    effect.Renew();
                }
            }
        }

        public void Remove()
        {
            // The active flag lets the body run only once; a second call returns before any effect
            // is removed again.
            if (active == false) return;
            
            active = false;

            if (networkBuff)
            {
                return;
            }
            
            for (int i = 0; i < effects.Count; i++)
            {
                var effect = effects[i];

                if (effect != null)
                {
                    effect.Remove();
                }
            }
        }

        void PlayFX()
        {
            // FX plays only when more than FXTime seconds have passed since the last play. With
            // FXTime 2 and lastFXTime 10, a call at 11 is silent, while a call at 12.5 plays and
            // stamps 12.5.
            if (lastFXTime + data.FXTime < Time.time)
            {
                if (particle != null)
                {
                    particle.Play();
                }

                if (audioSource != null)
                {
                    audioSource.Play();
                }

                lastFXTime = Time.time;
            }
        }

        public bool Expired()
        {
            // One-shot buffs never report expiry, so Apply and Renew keep running for them
            // whatever expireDate holds.
            if (data.oneShoot)
            {
                return false;
            }
            else
            {
                return Time.time > expireDate;
            }
        }
    }
}
