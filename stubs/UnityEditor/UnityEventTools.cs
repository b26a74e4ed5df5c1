// Stand-in for Unity's UnityEditor.Events: UnityEventTools, which adds a persistent call with a fixed argument to an event, as the inspector does.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument)
            => unityEvent.AddPersistent(call, argument);
    }
}
