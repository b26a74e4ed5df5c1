// Stand-in for Unity's GameObject: the old 'active' property (the object is active in the hierarchy; setting it is SetActive).
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        public bool active { get => activeInHierarchy; set => SetActive(value); }
    }
}

