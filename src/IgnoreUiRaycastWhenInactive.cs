using UnityEngine;


/// <summary>
/// This component helps ignore clicks on chat messages that are (sort-of) underneath the chat input-field.
/// </summary>
public class IgnoreUiRaycastWhenInactive : MonoBehaviour, ICanvasRaycastFilter
{
    /// <summary>
    /// UI raycasts hit this graphic only while it is active in the hierarchy.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return this.gameObject.activeInHierarchy;
    }
}
