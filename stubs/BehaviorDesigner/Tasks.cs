// Stand-in for Behavior Designer: tasks (actions, conditionals, sequence and selector) with their start/update/end calls, as a BehaviorTree runs them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public readonly string Category;
        public TaskCategoryAttribute(string category) { Category = category; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public readonly string Description;
        public TaskDescriptionAttribute(string description) { Description = description; }
    }

    public abstract class Task
    {
        public Behavior Owner { get; internal set; }
        public GameObject gameObject => Owner != null ? Owner.gameObject : null;
        public Transform transform => Owner != null ? Owner.transform : null;
        public string FriendlyName;

        internal bool started;

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnFixedUpdate() { }
        public virtual void OnEnd() { }
        public virtual void OnReset() { }

        protected T GetComponent<T>() => gameObject.GetComponent<T>();
        protected Component GetComponent(Type type) => gameObject.GetComponent(type);
        protected Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Owner.StartCoroutine(routine);

        /// Runs one tick of this task: OnStart the first time, OnUpdate, and OnEnd once it is no longer running.
        internal virtual TaskStatus Tick()
        {
            if (!started) { started = true; OnStart(); }
            var status = OnUpdate();
            if (status != TaskStatus.Running) { started = false; OnEnd(); }
            return status;
        }

        internal virtual void FixedTick() { if (started) OnFixedUpdate(); }
        internal virtual IEnumerable<Task> All() { yield return this; }

        internal Task Copy()
        {
            var copy = (Task)MemberwiseClone();
            if (copy is ParentTask parent) parent.Children = parent.Children.Select(c => c.Copy()).ToList();
            return copy;
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    /// A task with children, run in order.
    public abstract class ParentTask : Task
    {
        public List<Task> Children = new List<Task>();
        protected int current;

        internal override void FixedTick()
        {
            if (started && current < Children.Count) Children[current].FixedTick();
        }

        internal override IEnumerable<Task> All()
        {
            yield return this;
            foreach (var c in Children) foreach (var t in c.All()) yield return t;
        }

        internal override TaskStatus Tick()
        {
            if (!started) { started = true; current = 0; OnStart(); }
            var status = RunChildren();
            if (status != TaskStatus.Running) { started = false; OnEnd(); }
            return status;
        }

        /// Ticks children from the current one; `stopOn` ends the run with that status, any other result moves on.
        protected TaskStatus RunChildren(TaskStatus stopOn, TaskStatus whenAllDone)
        {
            while (current < Children.Count)
            {
                var s = Children[current].Tick();
                if (s == TaskStatus.Running) return s;
                if (s == stopOn) return s;
                current++;
            }
            return whenAllDone;
        }

        protected abstract TaskStatus RunChildren();
    }

    /// Succeeds when every child succeeds in turn; fails at the first that fails.
    public class Sequence : ParentTask
    {
        protected override TaskStatus RunChildren() => RunChildren(TaskStatus.Failure, TaskStatus.Success);
    }

    /// Succeeds at the first child that succeeds; fails when all fail.
    public class Selector : ParentTask
    {
        protected override TaskStatus RunChildren() => RunChildren(TaskStatus.Success, TaskStatus.Failure);
    }
}
