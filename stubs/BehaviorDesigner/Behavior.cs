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

        /// a variable mapped to a member of a component ("Component/member") on the mapping owner reads and writes that member
        public string PropertyMapping;
        public GameObject PropertyMappingOwner;
        protected bool Mapped => !string.IsNullOrEmpty(PropertyMapping) && PropertyMappingOwner != null;
        protected object MappedValue
        {
            get { var (c, f, p) = Member(); return f != null ? f.GetValue(c) : p.GetValue(c); }
            set { var (c, f, p) = Member(); if (f != null) f.SetValue(c, value); else p.SetValue(c, value); }
        }

        (Component, FieldInfo, PropertyInfo) Member()
        {
            var parts = PropertyMapping.Split('/');
            var c = Array.Find(PropertyMappingOwner.GetComponents<Component>(), x => x.GetType().Name == parts[0] || x.GetType().FullName == parts[0]);
            return (c, c.GetType().GetField(parts[1]), c.GetType().GetProperty(parts[1]));
        }
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        T value;
        public T Value { get => Mapped ? (T)MappedValue : value; set { if (Mapped) MappedValue = value; else this.value = value; } }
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

        [SerializeField] List<SharedVariable> variables = new List<SharedVariable>();
        bool running, awoken;

        public TaskStatus ExecutionStatus { get; private set; } = TaskStatus.Inactive;

        public SharedVariable GetVariable(string name) => variables.Find(v => v.Name == name);
        public void SetVariable(string name, SharedVariable item) { item.Name = name; variables.RemoveAll(v => v.Name == name); variables.Add(item); }
        public void SetVariableValue(string name, object value) => GetVariable(name)?.SetValue(value);

        protected virtual void OnEnable() { if (StartWhenEnabled) EnableBehavior(); }
        protected virtual void OnDisable() => DisableBehavior();

        public void EnableBehavior()
        {
            if (RootTask == null) return;
            if (!awoken)
            {
                awoken = true;
                // a mapped variable with no owner maps onto the tree's own object
                foreach (var v in variables) if (!string.IsNullOrEmpty(v.PropertyMapping) && v.PropertyMappingOwner == null) v.PropertyMappingOwner = gameObject;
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

        /// a copy of the object gets its own tasks, as each copy of a prefab loads its own tree
        internal override void Cloned() => RootTask = RootTask?.Copy();

        /// Points every named shared field of the task at the tree's variable of that name.
        void Bind(Task task)
        {
            for (var type = task.GetType(); type != null && type != typeof(Task); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType)) continue;
                    var v = (SharedVariable)f.GetValue(task);
                    if (v == null) { f.SetValue(task, v = (SharedVariable)Activator.CreateInstance(f.FieldType)); }
                    if (v.IsShared && GetVariable(v.Name) is SharedVariable shared && f.FieldType.IsInstanceOfType(shared)) f.SetValue(task, shared);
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
