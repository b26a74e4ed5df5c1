/*
 * Each time it is enabled, it makes obj the EventSystem's selected UI object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectObject : MonoBehaviour
{
    public GameObject obj;

    private void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(obj);
    }
}
