using UnityEngine;

public class DynamicButtonActivator : MonoBehaviour
{
    public GameObject obj;

    public void Open()
    {
        // Flips the object's current active state.
        bool isActive = obj.activeSelf;
        obj.SetActive(!isActive);
    }
}
