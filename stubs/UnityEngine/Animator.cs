// Stand-in for Unity's Animator: parameters, the current state of each layer, time in the state, the transitions,
// animation events and state behaviours of the controller the host built; no clips are sampled.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
    }

    /// <summary>A controller as the host builds it (Unity keeps it as data): parameters; states (the first is the
    /// default) with their lengths; transitions (from a state, or from any state when from is null) with exit times and
    /// conditions; animation events that call a method by name on the animator's object; state behaviours.</summary>
    public partial class RuntimeAnimatorController : Object
    {
        internal sealed class State { public string name; public float length = 1f; public bool loop; public readonly List<(float time, string function, object arg)> events = new List<(float, string, object)>(); }
        internal sealed class Transition { public string from, to; public bool hasExitTime; public float exitTime; public (string param, AnimatorConditionMode mode, float threshold)[] conditions; }

        internal readonly List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();

        internal State Find(string name) => states.FirstOrDefault(s => s.name == name);
        public void AddParameter(string name, AnimatorControllerParameterType type) => parameterList.Add(new AnimatorControllerParameter { name = name, type = type });
        public void AddState(string name, float length, bool loop) => states.Add(new State { name = name, length = length, loop = loop });
        public void AddEvent(string state, float normalizedTime, string function, object argument = null) => Find(state)?.events.Add((normalizedTime, function, argument));
        public void AddTransition(string from, string to, bool hasExitTime, float exitTime, params (string param, AnimatorConditionMode mode, float threshold)[] conditions)
            => transitions.Add(new Transition { from = from, to = to, hasExitTime = hasExitTime, exitTime = exitTime, conditions = conditions });
        public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!behaviours.TryGetValue(state, out var list)) behaviours[state] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float time, stateLength, stateSpeed;
        internal bool looping;

        public int shortNameHash => Animator.StringToHash(stateName ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + stateName);
        public int nameHash => fullPathHash;
        public float length => stateLength;
        public float speed => stateSpeed;
        public float speedMultiplier => 1f;
        public bool loop => looping;
        public float normalizedTime => stateLength <= 0f ? 0f : time / stateLength;
        public bool IsName(string name) => stateName != null && (name == stateName || name == "Base Layer." + stateName || Animator.StringToHash(name) == shortNameHash);
    }

    public partial class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly List<Animator> live = new List<Animator>();
        Dictionary<string, object> values = new Dictionary<string, object>();
        Dictionary<int, AnimatorStateInfo> layers = new Dictionary<int, AnimatorStateInfo>();
        Dictionary<int, float> weights = new Dictionary<int, float>();
        RuntimeAnimatorController controller;

        internal override void Cloned()
        {
            values = new Dictionary<string, object>(values);
            layers = new Dictionary<int, AnimatorStateInfo>();
            weights = new Dictionary<int, float>(weights);
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                int hash = (int)h;
                names[hash] = name;
                return hash;
            }
        }
        static string NameOf(int hash) => names.TryGetValue(hash, out var n) ? n : hash.ToString();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; values.Clear(); layers.Clear(); }
        }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = controller?.parameterList.ToList() ?? new List<AnimatorControllerParameter>();
                foreach (var pair in values)
                    if (!list.Any(p => p.name == pair.Key))
                        list.Add(new AnimatorControllerParameter { name = pair.Key, type = pair.Value is float ? AnimatorControllerParameterType.Float : pair.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Bool });
                return list.ToArray();
            }
        }

        T Get<T>(string name, T fallback) => values.TryGetValue(name, out var v) && v is T t ? t : fallback;
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetBool(int id, bool value) => SetBool(NameOf(id), value);
        public bool GetBool(string name) => Get(name, false);
        public bool GetBool(int id) => GetBool(NameOf(id));
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetFloat(int id, float value) => SetFloat(NameOf(id), value);
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(NameOf(id));
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetInteger(int id, int value) => SetInteger(NameOf(id), value);
        public int GetInteger(string name) => Get(name, 0);
        public int GetInteger(int id) => GetInteger(NameOf(id));
        /// <summary>A trigger stays set until a transition uses it or ResetTrigger clears it.</summary>
        public void SetTrigger(string name) => values[name] = true;
        public void SetTrigger(int id) => SetTrigger(NameOf(id));
        public void ResetTrigger(string name) => values[name] = false;
        public void ResetTrigger(int id) => ResetTrigger(NameOf(id));

        AnimatorStateInfo Current(int layer)
        {
            if (layers.TryGetValue(layer, out var s)) return s;
            if (layer == 0 && controller != null && controller.states.Count > 0) { Enter(0, controller.states[0].name, 0f); return layers[0]; }
            return new AnimatorStateInfo { stateSpeed = speed };
        }

        void Enter(int layer, string state, float normalizedTime)
        {
            var old = layers.TryGetValue(layer, out var o) ? o : default;
            var def = controller?.Find(state);
            var info = new AnimatorStateInfo { stateName = state, stateLength = def?.length ?? 1f, stateSpeed = speed, looping = def?.loop ?? false };
            info.time = (float.IsNegativeInfinity(normalizedTime) ? (old.stateName == state ? old.normalizedTime : 0f) : normalizedTime) * info.stateLength;
            if (old.stateName != null && old.stateName != state) CallBehaviours(old, layer, 0);
            layers[layer] = info;
            if (old.stateName != state) CallBehaviours(info, layer, 1);
        }

        void CallBehaviours(AnimatorStateInfo info, int layer, int phase)
        {
            if (controller == null || !controller.behaviours.TryGetValue(info.stateName, out var list)) return;
            foreach (var b in list.ToArray())
            {
                try
                {
                    if (phase == 1) b.OnStateEnter(this, info, layer);
                    else if (phase == 0) b.OnStateExit(this, info, layer);
                    else b.OnStateUpdate(this, info, layer);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var name = stateName.StartsWith("Base Layer.") ? stateName.Substring("Base Layer.".Length) : stateName;
            Enter(Math.Max(layer, 0), name, normalizedTime);
        }
        public void Play(int stateNameHash) => Play(NameOf(stateNameHash));
        public void Play(int stateNameHash, int layer) => Play(NameOf(stateNameHash), layer);
        public void Play(int stateNameHash, int layer, float normalizedTime) => Play(NameOf(stateNameHash), layer, normalizedTime);
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName, -1, 0f);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName, layer, 0f);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Current(layerIndex);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

        public T GetBehaviour<T>() where T : StateMachineBehaviour => GetBehaviours<T>().FirstOrDefault();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
            => controller == null ? new T[0] : controller.behaviours.Values.SelectMany(l => l).OfType<T>().ToArray();

        public void Rebind() { values.Clear(); layers.Clear(); }
        public void StopPlayback() { }

        /// <summary>Advances the base layer by deltaTime: time in the state, animation events passed, state behaviours, then one transition.</summary>
        public void Update(float deltaTime)
        {
            var s = Current(0);
            if (s.stateName == null) return;
            float before = s.normalizedTime;
            s.time += deltaTime * speed;
            s.stateSpeed = speed;
            layers[0] = s;
            float after = s.normalizedTime;
            var def = controller?.Find(s.stateName);
            if (def != null && after > before)
                foreach (var e in def.events.ToArray())
                    for (float t = e.time + (s.loop ? Mathf.Floor(before) : 0f); t <= after; t += s.loop ? 1f : float.PositiveInfinity)
                    {
                        if (t > before || (before == 0f && t == 0f)) gameObject.SendMessage(e.function, e.arg, SendMessageOptions.DontRequireReceiver);
                        if (!s.loop) break;
                    }
            CallBehaviours(s, 0, 2);
            if (controller == null || !layers.TryGetValue(0, out var now) || now.stateName != s.stateName) return;
            foreach (var tr in controller.transitions.Where(t => t.from == null).Concat(controller.transitions.Where(t => t.from == s.stateName)))
            {
                if (tr.from == null && tr.to == s.stateName) continue;
                if (tr.hasExitTime && (s.loop ? after % 1f < tr.exitTime && Mathf.Floor(after) == Mathf.Floor(before) : after < tr.exitTime)) continue;
                if (!tr.conditions.All(Holds)) continue;
                foreach (var c in tr.conditions)
                    if (controller.parameterList.Any(p => p.name == c.param && p.type == AnimatorControllerParameterType.Trigger)) values[c.param] = false;
                Enter(0, tr.to, 0f);
                break;
            }
        }

        bool Holds((string param, AnimatorConditionMode mode, float threshold) c)
        {
            values.TryGetValue(c.param, out var v);
            float f = v is float x ? x : v is int i ? i : v is bool b && b ? 1f : 0f;
            switch (c.mode)
            {
                case AnimatorConditionMode.If: return f != 0f;
                case AnimatorConditionMode.IfNot: return f == 0f;
                case AnimatorConditionMode.Greater: return f > c.threshold;
                case AnimatorConditionMode.Less: return f < c.threshold;
                case AnimatorConditionMode.Equals: return f == c.threshold;
                default: return f != c.threshold;
            }
        }

        void OnEnable() { if (!live.Contains(this)) live.Add(this); EngineHost.FrameStep -= Tick; EngineHost.FrameStep += Tick; }
        void OnDisable() { live.Remove(this); if (!keepAnimatorControllerStateOnDisable) layers.Clear(); }

        /// <summary>Each frame, after the scripts' Update, every live animator advances, as Unity's animation step does.</summary>
        static void Tick()
        {
            live.RemoveAll(a => ReferenceEquals(a, null) || a.destroyed);
            foreach (var a in live.ToArray())
                if (a.isActiveAndEnabled) a.Update(Time.deltaTime);
        }
    }

    /// <summary>Scripts on an animator state; the Animator calls them as its states change and each frame in a state.</summary>
    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
