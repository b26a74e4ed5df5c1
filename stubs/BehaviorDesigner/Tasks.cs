// Stand-in for Behavior Designer: tasks (actions, conditionals, sequence, selector and parallel selector, the shared bool comparison) with their start/update/end calls, as a BehaviorTree runs them.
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

        /// Ends the task (and its running children) when its parent stops it before it finished.
        internal virtual void Abort() { if (started) { started = false; OnEnd(); } }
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

        internal override void Abort()
        {
            if (started) foreach (var c in Children) c.Abort();
            base.Abort();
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

    /// Runs all children at once: succeeds (ending the others) as soon as one succeeds; fails when all have failed.
    public class ParallelSelector : ParentTask
    {
        TaskStatus[] statuses;

        internal override TaskStatus Tick()
        {
            if (!started) { started = true; statuses = Children.Select(_ => TaskStatus.Running).ToArray(); OnStart(); }
            for (int i = 0; i < Children.Count; i++)
            {
                if (statuses[i] != TaskStatus.Running) continue;
                statuses[i] = Children[i].Tick();
                if (statuses[i] != TaskStatus.Success) continue;
                foreach (var c in Children) c.Abort();
                started = false; OnEnd();
                return TaskStatus.Success;
            }
            if (statuses.Any(s => s == TaskStatus.Running)) return TaskStatus.Running;
            started = false; OnEnd();
            return TaskStatus.Failure;
        }

        internal override void FixedTick()
        {
            if (started) for (int i = 0; i < Children.Count; i++) if (statuses[i] == TaskStatus.Running) Children[i].FixedTick();
        }

        protected override TaskStatus RunChildren() => TaskStatus.Running;
    }
}

namespace BehaviorDesigner.Runtime.Tasks.Unity.SharedVariables
{
    /// Succeeds when the variable holds the value to compare with.
    public class CompareSharedBool : Conditional
    {
        public SharedBool variable;
        public SharedBool compareTo;

        public override TaskStatus OnUpdate() => variable.Value == compareTo.Value ? TaskStatus.Success : TaskStatus.Failure;
    }
}
