// Stand-in for Unity's ICanvasRaycastFilter: a component that says whether a UI raycast at a screen point may hit it.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
