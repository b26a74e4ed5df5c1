/*
 * Gives UI focus on start to the first child of buttonGrid whose Button is interactable, scanning
 * the children in hierarchy order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AvailabelButton : MonoBehaviour
{
    public GameObject buttonGrid;

    // Start is called before the first frame update
    public void Start()
    {
        foreach (Transform button in buttonGrid.transform) {
            if (button.gameObject.GetComponent<Button>().interactable) {
                EventSystem.current.SetSelectedGameObject(button.gameObject);
                // Stops at the first match; if no child is interactable, the current selection is
                // left as it was.
                return;
            }
        }
    }
}
