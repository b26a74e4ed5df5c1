// Stand-in for Behavior Designer: shared variables bound by name, and the BehaviorTree component that ticks its task tree on the player loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        /// a named variable is the tree's variable of that name, shared by every task that names it
        public string Name;
        public bool IsShared => !string.IsNullOrEmpty(Name);
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value;
        public override object GetValue() => Value;
        public override void SetValue(object value) => Value = (T)value;
        public override string ToString() => Value == null ? "null" : Value.ToString();
    }

    [Serializable] public class SharedBool : SharedVariable<bool> { public static implicit operator SharedBool(bool value) => new SharedBool { Value = value }; }
    [Serializable] public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float value) => new SharedFloat { Value = value }; }
    [Serializable] public class SharedGameObject : SharedVariable<GameObject> { public static implicit operator SharedGameObject(GameObject value) => new SharedGameObject { Value = value }; }
    [Serializable] public class SharedTransform : SharedVariable<Transform> { public static implicit operator SharedTransform(Transform value) => new SharedTransform { Value = value }; }
    [Serializable] public class SharedObject : SharedVariable<UnityEngine.Object> { public static implicit operator SharedObject(UnityEngine.Object value) => new SharedObject { Value = value }; }
    [Serializable] public class SharedLayerMask : SharedVariable<LayerMask> { public static implicit operator SharedLayerMask(LayerMask value) => new SharedLayerMask { Value = value }; }

    public abstract class Behavior : MonoBehaviour
    {
        /// the tree's root task (a Sequence or Selector holding the rest), set by the scene
        public Task RootTask;
        public bool StartWhenEnabled = true;
        public bool RestartWhenComplete;

        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
        bool running, awoken;

        public TaskStatus ExecutionStatus { get; private set; } = TaskStatus.Inactive;

        public SharedVariable GetVariable(string name) => variables.TryGetValue(name, out var v) ? v : null;
        public void SetVariable(string name, SharedVariable item) { item.Name = name; variables[name] = item; }
        public void SetVariableValue(string name, object value) { if (variables.TryGetValue(name, out var v)) v.SetValue(value); }

        protected virtual void OnEnable() { if (StartWhenEnabled) EnableBehavior(); }
        protected virtual void OnDisable() => DisableBehavior();

        public void EnableBehavior()
        {
            if (RootTask == null) return;
            if (!awoken)
            {
                awoken = true;
                foreach (var t in RootTask.All()) { t.Owner = this; Bind(t); }
                foreach (var t in RootTask.All()) t.OnAwake();
            }
            running = true;
            ExecutionStatus = TaskStatus.Running;
        }

        public void DisableBehavior()
        {
            if (!running) return;
            running = false;
            foreach (var t in RootTask.All()) if (t.started) { t.started = false; t.OnEnd(); }
            ExecutionStatus = TaskStatus.Inactive;
        }

        /// Points every named shared field of the task at the tree's variable of that name.
        void Bind(Task task)
        {
            for (var type = task.GetType(); type != null && type != typeof(Task); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType)) continue;
                    var v = (SharedVariable)f.GetValue(task);
                    if (v == null) { f.SetValue(task, v = (SharedVariable)Activator.CreateInstance(f.FieldType)); }
                    if (v.IsShared && variables.TryGetValue(v.Name, out var shared) && f.FieldType.IsInstanceOfType(shared)) f.SetValue(task, shared);
                }
        }

        protected virtual void Update()
        {
            if (!running) return;
            var status = RootTask.Tick();
            if (status == TaskStatus.Running) return;
            ExecutionStatus = status;
            if (RestartWhenComplete) ExecutionStatus = TaskStatus.Running;
            else running = false;
        }

        protected virtual void FixedUpdate()
        {
            if (running) RootTask.FixedTick();
        }
    }

    public class BehaviorTree : Behavior { }
}
