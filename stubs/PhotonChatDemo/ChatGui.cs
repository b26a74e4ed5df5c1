// Stand-in for Photon Chat's demo window (ChatGui): it shows the channel that a ChannelSelector picks.
using UnityEngine;

public class ChatGui : MonoBehaviour
{
    public string selectedChannelName;

    /// <summary>Makes channelName the channel shown; an empty name changes nothing.</summary>
    public void ShowChannel(string channelName)
    {
        if (string.IsNullOrEmpty(channelName)) return;
        selectedChannelName = channelName;
    }
}
