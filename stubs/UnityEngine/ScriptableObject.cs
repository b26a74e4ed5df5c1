// Stand-in for Unity's ScriptableObject: a plain data object; CreateInstance runs its Awake and OnEnable.
using System;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            SerializedDefaults.Fill(so);
            Messages.Invoke(so, "Awake", null);
            Messages.Invoke(so, "OnEnable", null);
            return so;
        }
    }
}
