/*
 * Tracks the player's mana: a level-driven base from growthCurve, a maximum built from stacked
 * AttributeModifiers, and a current amount held in _current. Reading Max also rescales _current
 * whenever the maximum changes, so Normalized, Current and BroadcastManaData keep the same fill
 * fraction after a level or modifier change. Only the copy with authority sets the static
 * Instance, starts full and sends a ManaData message every quarter second from LateUpdate. Other
 * copies only cache their NoyahID. Modifiers are added one at a time and removed in bulk by source
 * string.
 */
using System.Collections.Generic;
using UnityEngine;
using Dravirel.MONNetwork.Core;
using Dravirel.Helpers;
using Mirror;
using com.ootii.Messages;

namespace Dravirel.RPG
{
    public class Mana : NetworkBehaviour
    {
        public static Mana Instance;
        /// <summary>
        /// Maps level to base mana. With the default keys, level 1 gives 240 and level 50 gives
        /// 5000, and the levels between are interpolated along the curve.
        /// </summary>
        public AnimationCurve growthCurve = new AnimationCurve(
            new Keyframe(1, 240),
            new Keyframe(50, 5000)
        );
      
        List<AttributeModifier> modifiers = new List<AttributeModifier>();

        NoyahID _noyah;

        PXInterval manaBroadcastInterval;


        public float Base
        {
            get
            {
                // Reads the shared Level singleton on every access and rounds the result to a
                // whole number, although the property type is float.
                return Mathf.RoundToInt(growthCurve.Evaluate(Level.Instance.current));
            }
        }

        /// <summary>
        /// Holds the last maximum that Max computed. Zero means it has not been seeded yet; Start
        /// seeds it.
        /// </summary>
        float _lastMax = 0;
        /// <summary>
        /// Applies modifiers in four fixed passes: BasePercentage against Base, then Flat, then
        /// FlatPercentage and Percentage against the running total. Example: Base 1000 with +10
        /// BasePercentage, +50 Flat, -20 FlatPercentage and +10 Percentage gives 1100, 1150, 920
        /// and then 1012. The Abs and sign test only adds or subtracts the share. Changing the
        /// order of the passes changes the result.
        /// </summary>
        public float Max
        {
            get
            {
                //Get base
                var valToReturn = Base;

                //Base Percentage modifier
                foreach(AttributeModifier mod in modifiers)
                {
                    if (mod.type == AttributeType.BasePercentage)
                    {
                        float percentageMod = 0f;
                        percentageMod = Mathf.Abs((mod.value / 100f) * Base);
                        if (mod.value >= 0)
                        {
                            valToReturn += percentageMod;
                        }
                        else
                        {
                            valToReturn -= percentageMod;
                        }
                    }
                }


                //Flat modifiers
                foreach(AttributeModifier mod in modifiers)
                {
                    if (mod.type == AttributeType.Flat)
                    {
                        valToReturn += mod.value;
                    }
                }

                

                //Flat Percentage modifier
                foreach(AttributeModifier mod in modifiers)
                {
                    if(mod.type == AttributeType.FlatPercentage)
                    {
                        float percentageMod = 0f;
                        percentageMod = Mathf.Abs((mod.value / 100f) * valToReturn);
                        if(mod.value >= 0)
                        {
                            valToReturn += percentageMod;
                        }
                        else
                        {
                            valToReturn -= percentageMod;
                        }
                    }
                }


                //Percentage modifier
                foreach(AttributeModifier mod in modifiers)
                {
                    if (mod.type == AttributeType.Percentage)
                    {
                        float percentageMod = 0f;
                        percentageMod = Mathf.Abs((mod.value / 100f) * valToReturn);
                        if(mod.value >= 0)
                        {
                            valToReturn += percentageMod;
                        }
                        else
                        {
                            valToReturn -= percentageMod;
                        }
                    }
                }

                // The total is clamped before the rescale below, so the ratio is computed from the
                // bounded value.
                valToReturn = Mathf.Clamp(valToReturn, 0, 99999);

                // mana calculations
                if (_lastMax != 0)
                {
                    // Keeps the fill fraction. With _lastMax 1000, _current 500 and a new maximum
                    // of 1200, ratio is 1.2 and _current becomes 600. Because this runs inside a
                    // getter, any read of Max, Normalized or Current can change _current.
                    var ratio = valToReturn / _lastMax;
                    _lastMax = valToReturn;
                    
                    _current *= ratio;
                }


                return Mathf.RoundToInt(valToReturn);

            }
        }

        /// <summary>
        /// Runs the same first two passes as Max but skips the percentage passes, the rescale and
        /// the rounding, and clamps to a much wider range.
        /// </summary>
        public float Flat
        {
            get
            {
                //Get base
                var valToReturn = Base;

                //Base Percentage modifier
                foreach (AttributeModifier mod in modifiers)
                {
                    if (mod.type == AttributeType.BasePercentage)
                    {
                        float percentageMod = 0f;
                        percentageMod = Mathf.Abs((mod.value / 100f) * Base);
                        if (mod.value >= 0)
                        {
                            valToReturn += percentageMod;
                        }
                        else
                        {
                            valToReturn -= percentageMod;
                        }
                    }
                }


                //Flat modifiers
                foreach (AttributeModifier mod in modifiers)
                {
                    if (mod.type == AttributeType.Flat)
                    {
                        valToReturn += mod.value;
                    }
                }

                return Mathf.Clamp(valToReturn, 0, 100000000f);
            }
        }

        

        float _current;
        /// <summary>
        /// Gives current mana as a 0-100 percentage of Max. It reads Max, so any pending rescale of
        /// _current happens first.
        /// </summary>
        public float Normalized
        {
            get
            {
                return 100 * (_current / Max);
            }
        }

        public float Current
        {
            get
            {
                // Evaluating Normalized rescales _current first, so this returns the rescaled
                // _current rounded to a whole number.
                return Mathf.RoundToInt(Max * Normalized / 100);
            }
        }

        void Start()
        {
            _noyah = GetComponent<NoyahID>();

            // Copies without authority stop here. They never set Instance and never create the
            // interval, which is why LateUpdate also checks authority.
            if (!hasAuthority)
                return;

            Instance = this;

            // _lastMax is still zero during this read, so Max skips the rescale, and both fields
            // start at the full maximum.
            _current = _lastMax = Max;

            manaBroadcastInterval = new PXInterval(0.25f);
            manaBroadcastInterval.OnInterval += BroadcastManaData;
            manaBroadcastInterval.StartInterval();

            // Sends once right away so listeners have values before the first interval fires.
            BroadcastManaData();
        }

        void LateUpdate()
        {
            if (!hasAuthority) return;
            manaBroadcastInterval.Evaluate();
        }

 

        public void Restore()
        {
            _current = Max;
        }

        public void Remove(float value)
        {
            _current -= value;
            // The amount is clamped to 0..Max and rounded, so overdrawing stops at zero.
            _current = Mathf.RoundToInt(Mathf.Clamp(_current, 0, Max));
        }

        public void Add(float value)
        {
            _current += value;
            // Over-adding stops at the maximum, which lets regeneration call this without checking
            // the headroom.
            _current = Mathf.RoundToInt(Mathf.Clamp(_current, 0, Max));
        }

        public void AddModifier(AttributeModifier mod)
        {
            modifiers.Add(mod);
        }

        public void RemoveModifier(string source)
        {
            // Removes every modifier with this source, so several stacked from one source go
            // together. An unknown source removes nothing.
            modifiers.RemoveAll(m => m.source.Equals(source));
        }

        public void BroadcastManaData()
        {
            // Receivers read the array by position: Current, Max, Normalized rounded to a whole
            // percentage, then Base.
            MessageDispatcher.SendMessage(gameObject, "ManaData", new float[] { Current, Max, Mathf.RoundToInt(Normalized), Base }, 0);
        }

        public override string ToString()
        {
            return string.Format(
                    " Name: {0}\n"
                  + " Base: {1}\n"
                  + " Current: {2}\n"
                  + " ================== \n",
                   base.name,
                   Base,
                   Current
                );
        }
    }
}
