/*
 * Drives the world's lights and two audio sources from the current event's day-phase settings.
 * Each LateUpdate, once a player unit exists, CheckDayPhase asks the time counter for the phase
 * and picks the event's morning, afternoon or night config. It then eases the first three lights
 * toward that config. ManageMusic runs only when the phase differs from the last one or
 * ChangeBiome forces it, and it crossfades music and ambient clips through PlaySoundFade, which
 * records its tweens with StoreTween.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Dravirel.DayCycle;
using static Dravirel.DayCycle.DayPhases;
using Dravirel.NoyahEvents;
using Dravirel.Singletons;
using Dravirel.Rooms;
using Dravirel.Time;
using UnityEngine;

public class BiomeAmbient : MonoBehaviour
{
    /// <summary>
    /// Starts as AllDay so the first morning, afternoon or night seen counts as a change and music
    /// starts.
    /// </summary>
    [SerializeField] private DayPhase buffer = DayPhase.AllDay;

    public AudioSource musicSource;
    
    public AudioSource ambientSource;

    [SerializeField] private DayPhaseConfig currentDayPhase;

    private TimeCounter timeCounter;

    private EventManager eventManager;

    private TweenerCore<float, float, FloatOptions> fadeTween;
    private TweenerCore<float, float, FloatOptions> ambientFadeTween;

    void Start()
    {
        eventManager = AccessUtility.eventManager;
    }

    private void LateUpdate()
    {
        if (timeCounter == null)
        {
            timeCounter = AccessUtility.timeCounter;
        }

        if (eventManager == null)
        {
            eventManager = AccessUtility.eventManager;
        }

        if (PlayerManager.unit == null)
        {
            return;
        }
        
        CheckDayPhase();
    }

    public void ChangeBiome()
    {
        CheckDayPhase(true);
    }

    private void CheckDayPhase(bool force = false)
    {
        var props = timeCounter.DayPhaseIs();

        // Any other phase leaves currentDayPhase at its previous config.
        switch (props)
        {
            case DayPhase.Morning:
                currentDayPhase = eventManager.actualEvent.morning;
                break;

            case DayPhase.Afternoon:
                currentDayPhase = eventManager.actualEvent.afternoon;
                break;

            case DayPhase.Night:
                currentDayPhase = eventManager.actualEvent.night;
                break;
        }

        ChangeLight();

        if (buffer != props || force)
        {
            ManageMusic();
        }

        buffer = props;
    }

    private void ChangeLight()
    {
        for (var i = 0; i < 3; i++) //Apenas as 3 primeiras luzes do noyah
        {
            var phaseLight = currentDayPhase.lights[i];
            var noyahLight = AccessUtility.MistsOfNoyah.lights[i];
            // The transition times act as Lerp fractions applied every frame. With 0.1, an
            // intensity of 0 heading to 1 becomes 0.1, then 0.19, closing ten percent of the
            // remaining gap each frame.
            noyahLight.intensity = Mathf.Lerp(noyahLight.intensity, phaseLight.intensity, phaseLight.intensityTransitionTime);
            noyahLight.color = Color.Lerp(noyahLight.color, phaseLight.color, phaseLight.colorTransitionTime);
        }
    }
    
    void ManageMusic()
    {
        AudioClip music;
        AudioClip ambient;
        DayPhase time = timeCounter.DayPhaseIs();
        if (time == DayPhase.Night)
        {
            music = eventManager.actualEvent.nightMusic;
            ambient = eventManager.actualEvent.nightAmbient;
        }
        else
        {
            music = eventManager.actualEvent.dayMusic;
            ambient = eventManager.actualEvent.dayAmbient;
        }

        if (eventManager.actualEvent.dayMusic != null)
        {
            // Comparing with the assigned clip avoids restarting a clip that is already playing.
            // Night uses the night clips and every other phase uses the day clips.
            if (music != musicSource.clip)
            {
                PlaySoundFade(musicSource, music, fadeTween);
            }
        }

        if (eventManager.actualEvent.dayAmbient != null)
        {
            if (ambient != ambientSource.clip)
            {
                PlaySoundFade(ambientSource, ambient, ambientFadeTween);
            }
        }
        
    }

    /// <summary>
    /// Fades the source out over 5 seconds, then swaps in the new clip, loops it and fades up to
    /// full volume over 5 more seconds. The tween parameter is a local copy, so StoreTween keeps
    /// the new tweens in the fields. Killing an active tween drops its pending clip swap, so only
    /// the latest request takes effect.
    /// </summary>
    private void PlaySoundFade(AudioSource source, AudioClip sound, TweenerCore<float, float, FloatOptions> tween)
    {
        if (tween != null)
        {
            if (tween.active)
            {
                tween.Kill();
            }
        }
        
        tween = source.DOFade(0, 5f);
        StoreTween(source, tween);
        tween.onComplete += () =>
        {
            source.clip = sound;
            source.loop = true;
            source.Play();
            tween = source.DOFade(1, 5f);
            StoreTween(source, tween);
        };
    }

    private void StoreTween(AudioSource source, TweenerCore<float, float, FloatOptions> tween)
    {
        if (source == musicSource)
        {
            fadeTween = tween;
        }
        else
        {
            ambientFadeTween = tween;
        }
    }
}
