// Stand-in for Unity's ICanvasRaycastFilter: the test a graphic offers UI raycasts; nothing casts UI rays here.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
