/*
 * A serializable description of one damage or healing effect. For healing,
 * percentaceOfTargetHealth applies, and Intent.Attack is an alias of DamageIntent.Damage.
 */
using System;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Enemies;
using UnityEngine;

namespace Dravirel.RPG
{
    [Serializable]
    public class DamageSource
    {
        public float damage;
        public float statusPercentage;
        public DamageType type;
        public DamageIntent intent;

        [Header("If is healing")] public float percentaceOfTargetHealth = 0;

        public static class Intent { public const DamageIntent Attack = DamageIntent.Damage; }
    }
}
