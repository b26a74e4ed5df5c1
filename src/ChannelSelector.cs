using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// This small helper class is used to show the currently selected chat channel and let the user select a new one.
/// </summary>
public class ChannelSelector : MonoBehaviour, IPointerClickHandler
{
    public string Channel;

    /// <summary>
    /// Keeps the stored channel and the label in the first child Text in step.
    /// </summary>
    public void SetChannel(string channel)
    {
        this.Channel = channel;
        this.GetComponentInChildren<Text>().text = this.Channel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Looks up the scene's ChatGui on every click.
        FindObjectOfType<ChatGui>().ShowChannel(this.Channel);
    }
}
