/*
 * Tracks active buffs and buff groups for the player that has authority. A single buff can have a
 * timed removal (a Unity coroutine), an interval evaluated every frame, and removal callbacks run
 * when it ends. A group applies all its buffs and ends after its duration through an MEC
 * coroutine. Adding a group replaces any group with the same id and evicts one group that shares a
 * non-None archetype. Only the authority copy clears its lists and claims Instance in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using MEC;
using Dravirel.Buff;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG
{
    using Time = UnityEngine.Time;
    [System.Serializable]
    public class BuffInfo
    {
        public string id;
        public Sprite icon;
        public BuffArchetype archetype;
        public float timeToRemove;
        public bool isEndless;
        public List<BuffRemoval> Removal = new List<BuffRemoval>();
        public string translationId = "";
        public string defaultName = "";
        public string defaultDescription = "";



        /// <summary>
        /// Captured from Time.time when the buff is constructed. coroutine and interval are runtime
        /// handles that BuffManager stops on removal.
        /// </summary>
        public float startTime;
        public Coroutine coroutine;
        public PXInterval interval;

        /// <summary>
        /// Null removals are skipped, so Removal only holds callbacks that can be invoked. The
        /// second constructor sets an icon and leaves archetype at its enum default.
        /// </summary>
        public BuffInfo(string id, BuffArchetype archetype,BuffRemoval removal, float timeToRemove, bool isEndless = false)
        {
            this.id = id;
            this.archetype = archetype;
            if(removal != null)
                Removal.Add(removal);
            this.timeToRemove = timeToRemove;
            this.isEndless = isEndless;
            startTime = Time.time;

        }
        public BuffInfo(string id, Sprite icon, float timeToRemove =0f,BuffRemoval removal = null, bool isEndless = false)
        {
            this.id = id;
            this.icon = icon;
            if(removal != null)
                Removal.Add(removal);
            this.timeToRemove = timeToRemove;
            this.isEndless = isEndless;
            startTime = Time.time;

        }
    }
    public class BuffManager : Mirror.NetworkBehaviour
    {
        public static BuffManager Instance;
        public List<BuffInfo> buffs;
        public List<BuffGroup> groups = new List<BuffGroup>();

        public void AddBuffGroup(BuffGroup group)
        {
            //Remove o grupo caso ja esteja adicionado
            RemoveBuffGroup(group.groupId);
            
            // Only the first group with the same archetype is evicted. Its buffs are removed from
            // the single-buff list by id before the group itself is removed.
            if (group.groupArchetype != GroupArchetype.None)
            {
                BuffGroup buffToRemove =
                    groups.FirstOrDefault(g => g.groupArchetype == group.groupArchetype);
                if (buffToRemove != null)
                {
                    foreach (var buff in buffToRemove.buffs)
                    {
                        BuffRemove(buff.id);
                    }
                    RemoveBuffGroup(buffToRemove.groupId);
                }
            }
            
            
            // Each buff is used only after old groups are cleared, so a replaced group's Remove
            // calls run before the new Use calls. The end timer is stored on the group so that
            // RemoveBuffGroup can kill it.
            foreach (var buff in group.buffs)
            {
                buff.Use();
            }
            //add endroutine

            group.endRoutine = Timing.RunCoroutine(EndBuffGroupRoutine(group));
            groups.Add(group);
        }

        IEnumerator<float> EndBuffGroupRoutine(BuffGroup group)
        {
            // Waits for the group's duration, then removes the group's buffs by id and removes the
            // group.
            yield return Timing.WaitForSeconds(group.duration);
            foreach (var buff in group.buffs)
            {
                BuffRemove(buff.id);
            }
            RemoveBuffGroup(group.groupId);
        }

        /// <summary>
        /// Unknown ids do nothing. For a known group, it calls Remove on each buff, stops the end
        /// timer, and drops every group entry with that id.
        /// </summary>
        public void RemoveBuffGroup(string id)
        {
            BuffGroup g = groups.FirstOrDefault(g => g.groupId.Equals(id));
            if (g != null)
            {
                foreach (var buff in g.buffs)
                {
                    buff.Remove();
                }
                Timing.KillCoroutines(g.endRoutine);
                groups.RemoveAll(g => g.groupId.Equals(id));
            }
        }
        
        /// <summary>
        /// A buff that shares a non-None archetype with an active buff replaces it, running the old
        /// buff's removal callbacks first. Endless buffs get no timer and last until BuffRemove.
        /// </summary>
        public void AddBuff(BuffInfo buff)
        {
            var remove = ThereIsAlreadyABuffOfTheSameArchetype(buff);
            if(remove.Item1)
                BuffRemove(remove.Item2);
            if (!buff.isEndless)
            {
                buff.coroutine = StartCoroutine(RemoveBuffRoutine(buff));
            }
            buffs.Add(buff);
        }
        /// <summary>
        /// Replaces by id instead of by archetype, whatever the archetype.
        /// </summary>
        public void AddBuffOverId(BuffInfo buff)
        {
            BuffRemove(buff.id);
            if (!buff.isEndless)
            {
                buff.coroutine = StartCoroutine(RemoveBuffRoutine(buff));
            }
            buffs.Add(buff);
        }
            
        public System.Collections.IEnumerator RemoveBuffRoutine(BuffInfo info)
        {
            // Uses scaled time, so pausing with timeScale also delays expiry.
            yield return new WaitForSeconds(info.timeToRemove);
            if (info.interval != null)
            {
                info.interval.StopInterval();
            }
            if (info.Removal != null)
            {
                foreach (var buff in info.Removal)
                {
                    buff.Invoke();
                }
            }
            // Removes every entry with this id, including any other buff added under the same id.
            buffs.RemoveAll(b => b.id.Equals(info.id));
        }

        /// <summary>
        /// Returns the id of the first active buff with the same archetype. A None archetype never
        /// matches anything.
        /// </summary>
        public Tuple<bool,string> ThereIsAlreadyABuffOfTheSameArchetype(BuffInfo buff)
        {
            if (buff.archetype == BuffArchetype.None)
                return new Tuple<bool, string>(false, null);
            var existing = buffs.FirstOrDefault(b => b.archetype == buff.archetype);
            if (existing != null)
            {
                return new Tuple<bool, string>(true,existing.id);
            }

            return new Tuple<bool, string>(false, null);
        }
        
        public void BuffRemove(string id)
        {
            var buff = buffs.FirstOrDefault(b => b.id.Equals(id));
            if (buff != null)
            {
                // The timer is stopped first, so the removal callbacks cannot run a second time
                // when it would have expired.
                if (buff.coroutine != null)
                {
                    StopCoroutine(buff.coroutine);
                }

                if (buff.Removal != null)
                {
                    foreach (var remove in buff.Removal)
                    {
                        remove.Invoke();
                    }
                }

                if (buff.interval != null)
                {
                    buff.interval.StopInterval();
                }
                buffs.RemoveAll(b => b.id.Equals(id));
            }
        }

        private void Start()
        {
            // Copies without authority keep their inspector lists and never become Instance.
            if (hasAuthority)
            {
                groups.Clear();
                buffs.Clear();
                Instance = this;
            }
        }

        private void Update()
        {
            EvaluateBuffIntervals();
        }

        void EvaluateBuffIntervals()
        {
            // Every frame, each buff that has an interval is evaluated, whether timed or endless.
            foreach (BuffInfo buff in buffs)
            {
                if (buff.interval != null)
                {
                    buff.interval.Evaluate();
                }
            }
        }
        
    }
}
