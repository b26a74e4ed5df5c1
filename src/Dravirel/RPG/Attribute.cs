/*
 * A stat whose base value follows a growth curve over the global level, adjusted by a list of
 * modifiers that are tagged by source and type. Base reads the curve at the clamped level. Flat
 * adds BasePercentage modifiers and then Flat modifiers. Current goes further, compounding
 * FlatPercentage and then Percentage modifiers on the running total. Every stage ends clamped to
 * minValue..maxValue, and modifiers are removed in bulk by their source string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.RPG
{
    /// <summary>
    /// value is a percentage for the percentage types and an absolute amount for Flat. source is
    /// the key used by HasModifier and RemoveModifier.
    /// </summary>
    public class AttributeModifier
    {
        public float value;
        public string source;
        public AttributeType type;

        public AttributeModifier(float value,string source, AttributeType type)
        {
            this.value = value;
            this.source = source;
            this.type = type;
        }
    }
    [System.Serializable]
    public class Attribute
    {
        public string name;
        public float rawValue;
        public float minValue = 1f;
        public float maxValue = 9999f;
        public AnimationCurve growthCurve = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(50,600));

        /// <summary>
        /// Private and not marked SerializeField, so Unity never saves modifiers; they exist only
        /// at runtime.
        /// </summary>
        private List<AttributeModifier> modifiers = new List<AttributeModifier>();

        public float Base
        {
            get
            {
                // Reads Level.Instance on every access, so the level singleton must exist before
                // any getter or ToString is used.
                var level = Mathf.Clamp(Level.Instance.current, 0, 50);
                var base_ = growthCurve.Evaluate(level);
                return Mathf.Clamp(base_, minValue, maxValue);
            }
        }

        public float Flat
        {
            get
            {
                var baseValue = Base;
                foreach (var mod in modifiers)
                {
                    if (mod.type == AttributeType.BasePercentage)
                    {
                        var adding = 0f;
                        // Each BasePercentage modifier scales the unmodified Base, so these
                        // modifiers add together: two +10% on a Base of 100 give 120, not 121. The
                        // Abs call plus the sign branch amounts to adding value/100 times Base.
                        adding = Mathf.Abs((mod.value / 100) * Base);
                        if (mod.value >= 0)
                        {
                            baseValue += adding;
                        }
                        else
                        {
                            baseValue -= adding;
                        } 
                    }
                }
                foreach (var mod in modifiers)
                {
                    if (mod.type == AttributeType.Flat)
                    {
                        baseValue += mod.value;
                    }
                }
                return Mathf.Clamp(baseValue, minValue, maxValue);
            }
        }

        /// <summary>
        /// Worked example: Base 100, BasePercentage +10 gives 110, Flat +5 gives 115,
        /// FlatPercentage +10 gives 126.5, and Percentage -20 gives 101.2.
        /// </summary>
        public float Current
        {
            get
            {
                var baseValue = Base;
                foreach (var mod in modifiers)
                {
                    if (mod.type == AttributeType.BasePercentage)
                    {
                        var adding = 0f;
                        adding = Mathf.Abs((mod.value / 100) * Base);
                        if (mod.value >= 0)
                        {
                            baseValue += adding;
                        }
                        else
                        {
                            baseValue -= adding;
                        } 
                    }
                }
                foreach (var mod in modifiers)
                {
                    if (mod.type == AttributeType.Flat)
                    {
                        baseValue += mod.value;
                    }
                }

                foreach (var mod in modifiers)
                {
                    if (mod.type == AttributeType.FlatPercentage)
                    {
                        var adding = 0f;
                        // Unlike BasePercentage, this scales the running total, so two +10%
                        // modifiers on 100 compound to 121.
                        adding = Mathf.Abs((mod.value / 100) * baseValue);
                        if (mod.value >= 0)
                        {
                            baseValue += adding;
                        }
                        else
                        {
                            baseValue -= adding;
                        } 
                    }
                }
                
                 foreach (var mod in modifiers)
                {
                    // Applied last, on top of the FlatPercentage result, so it also scales every
                    // earlier bonus.
                    if (mod.type == AttributeType.Percentage)
                    {
                        var adding = 0f;
                        adding = Mathf.Abs((mod.value / 100) * baseValue);
                        if (mod.value >= 0)
                        {
                            baseValue += adding;
                        }
                        else
                        {
                            baseValue -= adding;
                        } 
                    }
                }

                 return Mathf.Clamp(baseValue, minValue, maxValue);
            }
        }

        public void AddModifier(AttributeModifier mod)
        {
            modifiers.Add(mod);
        }

        public bool HasModifier(string source)
        {
            return modifiers.FirstOrDefault(m => m.source == source) != null;
        }

        public void RemoveModifier(string source)
        {
            // Removes every modifier from that source in one call, however many were added with
            // it.
            modifiers.RemoveAll(m => m.source.Equals(source));
        }

        public override string ToString()
        {
            var str =
                $" Name: {name}\n" +
                $" Base: {Base}\n" +
                $" Current: {Current}\n" +
                $" ================== \n";
            return str;
        }
    }
}
