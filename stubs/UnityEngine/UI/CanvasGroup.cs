// Stand-in for Unity's CanvasGroup: the alpha and the interactable and raycast flags of a UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;
        public float alpha { get => groupAlpha; set => groupAlpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
