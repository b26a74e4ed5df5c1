/*
 * Plays a rain or snow particle effect and its looping sound, deciding every frame from the
 * current room and the invasion manager's raining flag. An instance with isSnow set plays only
 * while the player is in s1, s2 or s3; an instance without it plays only elsewhere. Sound fades in
 * over 5.5 seconds and fades out over 8, and the stopping flag keeps a second fade-out from
 * starting while one runs.
 */
using DG.Tweening;
using Dravirel.Invasion;
using Dravirel.MONGeneral;
using Dravirel.Rooms;
using UnityEngine;

public class FXShower : MonoBehaviour
{
    private ParticleSystem _particle;
    public AudioSource _source;
    public GameObject thunderStormObject;
    private float _defaultVolume;
    public bool stopping;
    public bool isSnow;

    void Start()
    {
        _particle = GetComponent<ParticleSystem>();
        _particle.Stop();
        // Captured once as the fade-in target, because the source's volume is set to zero before
        // each play.
        _defaultVolume = _source.volume;
    }

    
    void Update()
    {
        if (MON.roomManager != null)
        {
            RoomData currentRoomData = MON.roomManager.FindRoomById(Passport.Instance.whereIam);
            if (currentRoomData != null)
            {
                // A room that hides rain wins over the weather: everything is stopped and the
                // frame ends before the invasion manager is checked.
                if (currentRoomData.hideRain)
                {
                    thunderStormObject.SetActive(false);
                    _particle.Stop();
                    StopRainSound();
                    return;
                }
            }
        }

        
        if(InvasionManager.Instance != null)
        {
            if (InvasionManager.Instance.raining)
            {
                // An instance in the wrong kind of room stops and returns here, so in s2 the rain
                // instance stays silent while the snow instance goes on below.
                if (Passport.Instance.whereIam == "s1" ||
                    Passport.Instance.whereIam == "s2" ||
                    Passport.Instance.whereIam == "s3")
                {
                    if (!isSnow)
                    {
                        _particle.Stop();
                        StopRainSound();
                        return;
                    }
                }
                else
                {
                    if (isSnow)
                    {
                        _particle.Stop();
                        StopRainSound();
                        return;
                    }
                }


                if (Passport.Instance.whereIam == "s1" ||
                    Passport.Instance.whereIam == "s2" ||
                    Passport.Instance.whereIam == "s3")
                {
                    if (isSnow)
                    {
                        thunderStormObject.SetActive(true);
                        // The fade-in starts only when the source is not playing, so later frames
                        // leave a running sound and its tween alone.
                        if (!_source.isPlaying){
                            _source.volume = 0f;
                            _source.Play();
                            _source.DOFade(_defaultVolume, 5.5f);
                        }
                        if (!_particle.isPlaying) _particle.Play();
                    }    
                }
                else
                {
                    if (!isSnow)
                    {
                        thunderStormObject.SetActive(true);
                        if (!_source.isPlaying){
                            _source.volume = 0f;
                            _source.Play();
                            _source.DOFade(_defaultVolume, 5.5f);
                        }
                        if (!_particle.isPlaying) _particle.Play();
                    }
                }
            }
            else
            {
                // Not raining: effect, storm object and sound are all turned off. With no
                // InvasionManager nothing here changes.
                thunderStormObject.SetActive(false);
                _particle.Stop();
                StopRainSound();
            }
        }
    }

    public void StopRainSound(){
        // Returning while a fade-out is running keeps each frame from adding another 8-second
        // tween.
        if (stopping) return;
        if (_source.isPlaying){

            stopping = true;
            _source.DOFade(0, 8f).OnComplete(Action);
        }
    }

    /// <summary>
    /// Completion callback of the fade-out: clears the guard and stops the source, which had only
    /// been faded to zero.
    /// </summary>
    void Action(){
        stopping = false;
        _source.Stop();
    }
}
