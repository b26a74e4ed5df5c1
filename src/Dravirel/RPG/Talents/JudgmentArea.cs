/*
 * Listens to this object's hitbox and, for each hit target that has a StatsModifier, requests a
 * judgment mark. The mark carries Judgment's current heal, maximized flag and duration, read at
 * hit time.
 */
using Lean.Pool;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.MONNetwork.Core;
using Rewired;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class JudgmentArea : MonoBehaviour
    {
        private Hitbox _hitbox;
        void Start()
        {
            _hitbox = GetComponent<Hitbox>();
            _hitbox.OnHitTarget += OnHitJud;
        }

        /// <summary>
        /// Targets without a StatsModifier are skipped; Judgment.Instance must already be assigned
        /// by an updating Judgment.
        /// </summary>
        public void OnHitJud(GameObject target)
        {
            if (target != null)
            {
                StatsModifier targetStatsMod = target.GetComponent<StatsModifier>();
                if (targetStatsMod != null)
                    targetStatsMod.CmdAddJudgment(Judgment.Instance.FinalHeal, Judgment.Instance.Maximized, Judgment.Instance.BuffTime);
            }
        }

        void Update()
        {
        }
    }
}
