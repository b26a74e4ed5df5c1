// Stand-in for Odin Inspector and Serializer: the Serialized* bases are plain Unity bases (Unity's own serialization of their fields is all there is here).
namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }
    public class SerializedScriptableObject : UnityEngine.ScriptableObject { }
}
