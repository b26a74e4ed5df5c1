/*
 * A talent that keeps a procLoad gauge clamped to the range 0 to 100. Each proc trigger adds 10
 * and restarts a coroutine that waits ten seconds, then drains 0.1 every 0.1 seconds until the
 * gauge is empty. Its ISkill members report zero cost and cooldown, and its Cast, Evaluate and
 * Proc methods are empty virtual hooks. Update calls Evaluate every frame once init is set, so
 * subclasses can override it.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.RPG.Talents
{
    public class ProcTalent : Talent, ISkill
    {
        public static ProcTalent Instance;
        public float procLoad;

        public float manaCost { get { return 0f; } }
        public float nextManaCost { get { return 0f; } }
        public float cooldown { get { return 0f; } }
        public int RemainTime { get; }
        public float NormalizedCooldown { get; }

        private Animator _animator;

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        /// <summary>
        /// Stopping the coroutine by its string name before starting it again resets the ten-second
        /// grace period, so frequent triggers keep the gauge from draining. At 95 a trigger gives
        /// 105, which the clamp cuts to 100.
        /// </summary>
        private void OnProcTrigger(IMessage msg)
        {
            procLoad += 10;
            procLoad = Mathf.Clamp(procLoad, 0, 100);
            StopCoroutine("_ProcRoutine");
            StartCoroutine("_ProcRoutine");
        }

        IEnumerator _ProcRoutine()
        {
            yield return new WaitForSeconds(10f);
            // Drains about one point per second after the wait, so a full gauge takes roughly 100
            // seconds to empty, a little longer because each wait ends on a frame boundary.
            while(procLoad > 0)
            {
                procLoad -= 0.1f;
                procLoad = Mathf.Clamp(procLoad, 0, 100);
                yield return new WaitForSeconds(0.1f);
            }
        }

        public override void Update()
        {
            base.Update();
            if (!init) return;
            Evaluate();
        }


        #region ISkill
        public virtual void Cast() { }
        public virtual void Evaluate() { }
        public virtual void Proc() { }
        #endregion
    }
}
