/*
 * Each VoiceHitDisabler message mutes the AudioSource and deactivates this object. One second
 * later the volume read in Start is restored and the object is reactivated.
 */
using UnityEngine;

using com.ootii.Messages;

public class VoiceHitDisabler : MonoBehaviour
{
    public AudioSource _audio;
    public float defaultVolume;

    // Start is called before the first frame update
    void Start()
    {
        _audio = GetComponent<AudioSource>();
        // The volume is captured once, so later restores return to this starting value.
        defaultVolume = _audio.volume;

        MessageDispatcher.AddListener("VoiceHitDisabler", RHandler);
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("VoiceHitDisabler", RHandler);
    }

    private void RHandler(IMessage rmessage)
    {
        _audio.volume = 0f;
        // Cancelling first restarts the one-second delay on repeated messages, so only one pending
        // restore remains.
        CancelInvoke("ResetVolume");
        Invoke("ResetVolume", 1f);
        gameObject.SetActive(false);
    }

    private void ResetVolume()
    {
        _audio.volume = defaultVolume;
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
