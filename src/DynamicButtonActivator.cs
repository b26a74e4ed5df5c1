using UnityEngine;

public class DynamicButtonActivator : MonoBehaviour
{
    public GameObject obj;

    public void Open()
    {
        // Applies the object's current active state back to it.
        bool isActive = obj.activeSelf;
        obj.SetActive(isActive);
    }
}
