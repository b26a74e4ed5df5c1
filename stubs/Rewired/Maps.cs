// Stand-in for Rewired: controller maps (which element of a controller is bound to which action) and the InputMapper that rebinds them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class InputAction
    {
        public int id { get; }
        public string name { get; }
        public InputAction(int id, string name) { this.id = id; this.name = name; }
    }

    public class ActionElementMap
    {
        static int nextId = 1;

        public int id { get; internal set; }
        public string actionName { get; internal set; }
        public string elementIdentifierName { get; internal set; }
        /// which half of the action this element drives: Full for a plain button or a whole axis
        public AxisRange axisRange { get; internal set; }

        public ActionElementMap(string actionName, string elementIdentifierName, AxisRange axisRange = AxisRange.Full)
        {
            id = nextId++;
            this.actionName = actionName;
            this.elementIdentifierName = elementIdentifierName;
            this.axisRange = axisRange;
        }


        /// Whether this binding belongs in a field showing that half of the action.
        public bool ShowInField(AxisRange fieldRange)
            => fieldRange == AxisRange.Full || axisRange == AxisRange.Full || axisRange == fieldRange;
    }

    public class ControllerMap
    {
        public ControllerType controllerType { get; }
        public int controllerId { get; }
        public string categoryName { get; }
        public string layoutName { get; }
        readonly List<ActionElementMap> elements = new List<ActionElementMap>();

        public ControllerMap(ControllerType controllerType, int controllerId, string categoryName = "Default", string layoutName = "Default")
        {
            this.controllerType = controllerType; this.controllerId = controllerId;
            this.categoryName = categoryName; this.layoutName = layoutName;
        }

        public IList<ActionElementMap> AllMaps => elements.AsReadOnly();

        public ActionElementMap AddElementMap(string actionName, string elementIdentifierName, AxisRange axisRange = AxisRange.Full)
        {
            var m = new ActionElementMap(actionName, elementIdentifierName, axisRange);
            elements.Add(m);
            return m;
        }

        public IEnumerable<ActionElementMap> ElementMapsWithAction(string actionName) => elements.Where(e => e.actionName == actionName).ToList();
        public ActionElementMap GetElementMap(int elementMapId) => elements.FirstOrDefault(e => e.id == elementMapId);
        public int DeleteElementMapsWithAction(string actionName) => elements.RemoveAll(e => e.actionName == actionName);
        public bool DeleteElementMap(int elementMapId) => elements.RemoveAll(e => e.id == elementMapId) > 0;

        internal ControllerMap Clone() => FromData(ToData());

        internal sealed class Data
        {
            public ControllerType type; public int controllerId; public string category, layout;
            public List<(string action, string element, AxisRange range)> elements;
        }

        internal Data ToData() => new Data
        {
            type = controllerType, controllerId = controllerId, category = categoryName, layout = layoutName,
            elements = elements.Select(e => (e.actionName, e.elementIdentifierName, e.axisRange)).ToList()
        };

        internal static ControllerMap FromData(Data d)
        {
            var m = new ControllerMap(d.type, d.controllerId, d.category, d.layout);
            foreach (var e in d.elements) m.AddElementMap(e.action, e.element, e.range);
            return m;
        }
    }

    /// Listens for the next element the host presses (Assign) and binds it to the action in the map, asking what to do on a conflict.
    public class InputMapper
    {
        public enum ConflictResponse { Cancel, Replace, Add, Ignore }

        public class Options
        {
            public bool checkForConflicts = true;
            public float timeout = 5f;
            public bool ignoreMouseXAxis, ignoreMouseYAxis;
            public bool allowKeyboardModifierKeyAsPrimary, allowKeyboardKeysWithModifiers;
            public float holdDurationToMapKeyboardModifierKeyAsPrimary = 1f;
        }

        public class Context
        {
            public string actionName;
            public ControllerMap controllerMap;
            public AxisRange actionRange = AxisRange.Full;
            public ActionElementMap actionElementMapToReplace;
        }

        public class ElementAssignment
        {
            public string elementIdentifierName;
            public string elementDisplayName => elementIdentifierName;
            public AxisRange range;
        }

        public class ElementAssignmentConflictInfo
        {
            public InputAction action;
            public ActionElementMap elementMap;
        }

        public class ConflictFoundEventData
        {
            public ElementAssignment assignment;
            public IList<ElementAssignmentConflictInfo> conflicts;
            public Action<ConflictResponse> responseCallback;
        }

        public class StoppedEventData
        {
            public InputMapper inputMapper;
            public bool timedOut;
        }

        public Options options { get; } = new Options();
        public event Action<ConflictFoundEventData> ConflictFoundEvent;
        public event Action<StoppedEventData> StoppedEvent;

        Context context;
        float startTime;

        public void Start(Context mappingContext)
        {
            context = mappingContext;
            startTime = UnityEngine.Time.unscaledTime;
            if (ticker == null) ticker = new UnityEngine.GameObject("Rewired InputMapper").AddComponent<Ticker>();
            ticker.mapper = this;
        }

        public void Stop() => Finish(false);

        /// Checks the timeout each frame while listening.
        sealed class Ticker : UnityEngine.MonoBehaviour
        {
            internal InputMapper mapper;
            void Update() { mapper?.Poll(); mapper?.CheckTimeout(); }
        }

        /// While listening, the first keyboard key pressed this frame is the element assigned ("Left Shift" for LeftShift).
        void Poll()
        {
            // Only keyboard maps are listened to, and only keys below Mouse0; Rewired's
            // InputMapper polls the map's own controller, joysticks and mouse included, so other
            // elements reach this stub only through Assign.
            if (context == null || context.controllerMap.controllerType != ControllerType.Keyboard) return;
            foreach (UnityEngine.KeyCode key in Enum.GetValues(typeof(UnityEngine.KeyCode)))
                if (key != UnityEngine.KeyCode.None && key < UnityEngine.KeyCode.Mouse0 && UnityEngine.Input.GetKeyDown(key))
                { Assign(System.Text.RegularExpressions.Regex.Replace(key.ToString().Replace("Alpha", ""), "(?<=[a-z])(?=[A-Z0-9])", " ")); return; }
        }

        /// The Unity key of a keyboard element name ("Left Shift" -> LeftShift, "1" -> Alpha1); None when it names no key.
        internal static UnityEngine.KeyCode KeyOf(string element)
        {
            var name = element?.Replace(" ", "") ?? "";
            if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
            return name.Length > 0 && char.IsLetter(name[0]) && Enum.TryParse(name, true, out UnityEngine.KeyCode k) ? k : UnityEngine.KeyCode.None;
        }

        Ticker ticker;

        void CheckTimeout()
        {
            if (context != null && options.timeout > 0f && UnityEngine.Time.unscaledTime - startTime >= options.timeout) Finish(true);
        }

        void Finish(bool timedOut)
        {
            if (context == null) return;
            context = null;
            StoppedEvent?.Invoke(new StoppedEventData { inputMapper = this, timedOut = timedOut });
        }

        /// Host side: the element pressed while listening (a key name, "Mouse X"...).
        public void Assign(string elementIdentifierName)
        {
            if (context == null) return;
            if ((options.ignoreMouseXAxis && elementIdentifierName == "Mouse Horizontal") ||
                (options.ignoreMouseYAxis && elementIdentifierName == "Mouse Vertical")) return;
            var ctx = context;
            var assignment = new ElementAssignment { elementIdentifierName = elementIdentifierName, range = ctx.actionRange };
            var conflicts = options.checkForConflicts
                ? ctx.controllerMap.AllMaps.Where(e => e.elementIdentifierName == elementIdentifierName && e != ctx.actionElementMapToReplace &&
                      !(e.actionName == ctx.actionName && e.axisRange == ctx.actionRange))
                  .Select(e => new ElementAssignmentConflictInfo { action = new InputAction(0, e.actionName), elementMap = e }).ToList()
                : new List<ElementAssignmentConflictInfo>();
            if (conflicts.Count == 0) { Apply(ctx, assignment); Finish(false); return; }
            ConflictFoundEvent?.Invoke(new ConflictFoundEventData
            {
                assignment = assignment,
                conflicts = conflicts,
                responseCallback = response =>
                {
                    if (response == ConflictResponse.Replace)
                        foreach (var c in conflicts) ctx.controllerMap.DeleteElementMap(c.elementMap.id);
                    if (response == ConflictResponse.Replace || response == ConflictResponse.Add || response == ConflictResponse.Ignore)
                        Apply(ctx, assignment);
                    Finish(false);
                }
            });
        }

        static void Apply(Context ctx, ElementAssignment a)
        {
            if (ctx.actionElementMapToReplace != null && ctx.controllerMap.GetElementMap(ctx.actionElementMapToReplace.id) != null)
            {
                ctx.actionElementMapToReplace.elementIdentifierName = a.elementIdentifierName;
                ctx.actionElementMapToReplace.axisRange = a.range;
            }
            else ctx.controllerMap.AddElementMap(ctx.actionName, a.elementIdentifierName, a.range);
        }
    }
}
