/*
 * Logs message to the console inside rich-text size and colour tags, with the colour written as
 * RGB hex.
 */
using UnityEngine;

public class DebugMessage : MonoBehaviour
{
    public string message;
    public int size;
    public Color color;

    public void ShowMessage() {
        Debug.Log(string.Format("<size={0}><color=#{1}>{2}</color></size>", size, ColorUtility.ToHtmlStringRGB(color), message));
    }
}
