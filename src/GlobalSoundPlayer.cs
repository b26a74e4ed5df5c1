/*
 * Plays one-shot clips through a single AudioSource; Awake stores the latest instance in the
 * static Instance so other scripts can call Play.
 */
using UnityEngine;

public class GlobalSoundPlayer : MonoBehaviour
{
    public static GlobalSoundPlayer Instance;
    
    public AudioSource source;
    private void Awake()
    {
        Instance = this;
    }

    public void Play(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
