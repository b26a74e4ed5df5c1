/*
 * Puts the assigned input field's current text on the system clipboard.
 */
using UnityEngine;
using TMPro;

public class CopyText : MonoBehaviour
{
    public TMP_InputField InputField;

    public void Copy()
    {
        GUIUtility.systemCopyBuffer = InputField.text;
    }
}
