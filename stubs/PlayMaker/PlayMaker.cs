// Stand-in for PlayMaker (HutongGames.PlayMaker): a state machine whose states run their actions (enter, update, finish) and change on sent events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// PlayMaker's ActionCategory has many more values than these four.
    /// </summary>
    public enum ActionCategory { Object, GameObject, Logic, StateMachine }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public readonly string Category;
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActionTargetAttribute : Attribute
    {
        public readonly Type ObjectType;
        public readonly string FieldName;
        public readonly bool AllowPrefabs;
        public ActionTargetAttribute(Type objectType, string fieldName = "", bool allowPrefabs = false)
        {
            ObjectType = objectType; FieldName = fieldName; AllowPrefabs = allowPrefabs;
        }
    }

    public abstract class NamedVariable { public string Name; }
    [Serializable] public class FsmBool : NamedVariable { public bool Value; public static implicit operator FsmBool(bool v) => new FsmBool { Value = v }; }
    [Serializable] public class FsmGameObject : NamedVariable { public GameObject Value; public static implicit operator FsmGameObject(GameObject v) => new FsmGameObject { Value = v }; }
    [Serializable] public class FsmObject : NamedVariable { public UnityEngine.Object Value; public static implicit operator FsmObject(UnityEngine.Object v) => new FsmObject { Value = v }; }

    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public FsmState State { get; internal set; }
        public GameObject Owner => Fsm?.GameObject;
        public bool Finished { get; private set; }

        /// The editor calls it when the action is added (its defaults); a running FSM keeps the fields it was given.
        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        /// This action is done for this visit of its state.
        public void Finish() => Finished = true;

        internal void Enter() { Finished = false; OnEnter(); }
    }

    public class FsmState
    {
        public string Name;
        public List<FsmStateAction> Actions = new List<FsmStateAction>();
        /// event name -> the state it leads to
        public Dictionary<string, string> Transitions = new Dictionary<string, string>();

        public FsmState(string name) { Name = name; }
    }

    public class Fsm
    {
        public const string FinishedEvent = "FINISHED";

        public string Name = "FSM";
        public GameObject GameObject { get; internal set; }
        public List<FsmState> States = new List<FsmState>();
        public string StartState;
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName => ActiveState?.Name ?? "";

        public FsmState GetState(string name) => States.Find(s => s.Name == name);

        public void Start()
        {
            foreach (var s in States) foreach (var a in s.Actions) { a.Fsm = this; a.State = s; }
            var first = GetState(StartState) ?? (States.Count > 0 ? States[0] : null);
            if (first != null) SetState(first);
        }

        /// Leaves the active state for the one its transition on this event names; unknown events are ignored.
        public void Event(string eventName)
        {
            // Only the active state's own transitions are searched; PlayMaker's global
            // transitions, which can fire from any state, do not exist in this stub.
            if (ActiveState == null || !ActiveState.Transitions.TryGetValue(eventName, out var target)) return;
            var next = GetState(target);
            if (next != null) SetState(next);
        }

        void SetState(FsmState next)
        {
            if (ActiveState != null) foreach (var a in ActiveState.Actions) a.OnExit();
            ActiveState = next;
            foreach (var a in next.Actions) { if (ActiveState != next) return; a.Enter(); }
            CheckFinished(next);
        }

        /// <summary>
        /// Only OnUpdate is driven; PlayMaker also calls OnFixedUpdate and OnLateUpdate on actions
        /// that ask for them, which this stub never does.
        /// </summary>
        public void Update()
        {
            var state = ActiveState;
            if (state == null) return;
            foreach (var a in state.Actions) { if (ActiveState != state) return; if (!a.Finished) a.OnUpdate(); }
            CheckFinished(state);
        }

        void CheckFinished(FsmState state)
        {
            if (ActiveState == state && state.Actions.TrueForAll(a => a.Finished) && state.Transitions.ContainsKey(FinishedEvent)) Event(FinishedEvent);
        }
    }
}

/// The component that holds and runs one Fsm.
public class PlayMakerFSM : MonoBehaviour
{
    public HutongGames.PlayMaker.Fsm Fsm = new HutongGames.PlayMaker.Fsm();

    public string FsmName => Fsm.Name;
    public string ActiveStateName => Fsm.ActiveStateName;

    protected virtual void Start()
    {
        Fsm.GameObject = gameObject;
        Fsm.Start();
    }

    protected virtual void Update() => Fsm.Update();

    public void SendEvent(string eventName) => Fsm.Event(eventName);
}
