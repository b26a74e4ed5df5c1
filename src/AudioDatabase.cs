/*
 * Exposes two audio sources and registers itself in AccessUtility.audioDatabase on Awake so other
 * code can reach them.
 */
using Dravirel.Network;
using Dravirel.Rooms.Dungeons;
using Dravirel.Singletons;
using UnityEngine;

public class AudioDatabase : MonoBehaviour
{
    [Header("Audios")] 
    public AudioSource GetWorldItem;
    public AudioSource GetCoin;

    private void Awake()
    {
        AccessUtility.audioDatabase = this;
    }
}
