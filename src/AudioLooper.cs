/*
 * Wraps an AudioSource whose clip is set to music in Start, and starts or stops it with DOTween
 * volume fades held in fadeTween. Play fades in from zero up to the volume the source had at
 * Start. Stop fades out and then stops the source. PlayTime schedules Play, and any Stop call
 * cancels that pending Play.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Dravirel.Rooms;
using UnityEngine;
using UnityEngine.Serialization;

public class AudioLooper : MonoBehaviour
{
    public AudioSource source;
    public AudioClip music;

    public TweenerCore<float, float, FloatOptions> fadeTween;

    public float defaultVolume;
    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
        defaultVolume = source.volume;
        source.clip = music;
    }

    public void Stop()
    {
        CancelInvoke("Play");
        if (source.isPlaying)
        {
            if (fadeTween != null)
                fadeTween.Kill();
            // Both completing and killing this fade stop the source, so a later Kill of this tween
            // also silences it at once.
            fadeTween = source.DOFade(0, 5).OnComplete((() => source.Stop())).OnKill((() => source.Stop()));
        }
    }
    
    public void Stop(float fade)
    {
        CancelInvoke("Play");
        if (source.isPlaying)
        {
            if (fadeTween != null)
                fadeTween.Kill();
            fadeTween = source.DOFade(0, fade).OnComplete((() => source.Stop())).OnKill((() => source.Stop()));
        }
    }

    public void PlayTime(float time)
    {
        CancelInvoke("Play");
        Invoke("Play", time);
    }
    
    public void Play()
    {
        if (!source.isPlaying)
        {
            if (fadeTween != null)
                fadeTween.Kill();
            // Play does nothing while the source is still playing, even during a fade-out. The old
            // tween is killed before source.Play because its OnKill would stop the source.
            source.Play();
            source.volume = 0;
            fadeTween = source.DOFade(defaultVolume, 30);
        }
    }
    
    public void Play(float fade)
    {
        if (!source.isPlaying)
        {
            if (fadeTween != null)
                fadeTween.Kill();
            source.Play();
            source.volume = 0;
            fadeTween = source.DOFade(defaultVolume, fade);
        }
    }
    
    public void RaiseVolume(float fade, bool smartPlay = true)
    {
        if (source.isPlaying && fadeTween.IsComplete())
        {
            if (fadeTween != null)
                fadeTween.Kill();
            fadeTween = source.DOFade(defaultVolume, fade);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
