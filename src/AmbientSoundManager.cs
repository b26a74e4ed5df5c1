/*
 * Keeps one looping sound from a named list playing at a time, choosing it every frame from the
 * current biome data, day or night, the invasion state and the player's location. A component
 * flagged SFXManager picks the biome's day or night ambient id. Any other instance picks the
 * biome's music, switches to "invasion" during an invasion and stops everything in the "vr"
 * location; only these instances listen for PlayVerommusIntro and StopVerommusMusic. All switching
 * goes through ChangeAmbient, which fades out the listed loopers and starts the chosen one after a
 * delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.ootii.Messages;
using Dravirel.Invasion;
using Dravirel.Rooms;
using Dravirel.Time;
using UnityEngine.SceneManagement;

[Serializable]
public class AmbientSound
{
    public string id;
    public AudioLooper sound;
}

public class AmbientSoundManager : MonoBehaviour
{
    public List<AmbientSound> AmbientSounds = new List<AmbientSound>();
    public bool SFXManager;
    /// <summary>
    /// Id of the looper last started; it is empty when nothing from the list is meant to play, so
    /// any later id gets past the early return in ChangeAmbient.
    /// </summary>
    public string currentId;
    public AmbientSound currentAmbientSound;
    
    public AudioLooper verommusPart1;
    public AudioLooper verommusPart2;
    
    void Awake()
    {
    }
    
    private void Start()
    {
        if (!SFXManager)
        {
            MessageDispatcher.AddListener("PlayVerommusIntro", PlayerWithIntro);   
            MessageDispatcher.AddListener("StopVerommusMusic", StopVerommusMusic);   
        }
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("PlayVerommusIntro", PlayerWithIntro);
        MessageDispatcher.RemoveListener("StopVerommusMusic", StopVerommusMusic);
    }

    private void StopVerommusMusic(IMessage rmessage)
    {
        StopVerommusPart1();
    }
    
    void PlayerWithIntro(IMessage rmessage)
    {
        PlayVerommusPart1();
    }
    
    /// <summary>
    /// Update calls this every frame, so the same-id check keeps repeated calls from restarting the
    /// fade. Every listed looper is told to stop, and the target starts 6 seconds later. That delay
    /// is longer than the 5-second fade of AudioLooper.Stop, so Play finds the source already
    /// stopped. An id with no match leaves all loopers silent and resets currentId.
    /// </summary>
    public void ChangeAmbient(string id)
    {
        if (id == currentId)
            return;
        var target = AmbientSounds.FirstOrDefault(a => a.id == id);
        
        foreach (var s in AmbientSounds)
        {
            if (s == null)
                continue;
            s.sound.Stop();
        }
            

        if (target != null)
        {
            currentAmbientSound = target;
            currentId = id;
            target.sound.PlayTime(6);
        }
        else
        {
            currentAmbientSound = target;
            currentId = "";
        }
    }

    public void PlayVerommusPart1()
    {
        verommusPart1.Play();
    }
    
    public void StopVerommusPart1()
    {
        verommusPart1.Stop();
    }

    void Update()
    {
        if (BiomeGPS.Instance != null && BiomeGPS.Instance.data != null)
        {
            if (SFXManager)
            {
                ChangeAmbient(TimeCounter.Instance.isDay
                    ? BiomeGPS.Instance.data.dayAmbient
                    : BiomeGPS.Instance.data.nightAmbient);
                return;
            }

            if (Passport.Instance.whereIam == "vr")
            {
                foreach (var s in AmbientSounds)
                {
                    if (s == null)
                        continue;
                    s.sound.Stop();
                }
                
                // Clearing the id makes the music get chosen afresh once the player leaves vr.
                currentId = "";
                return;
            }
            
            if (!InvasionManager.Instance.invasionInProgress)
            {
                ChangeAmbient(TimeCounter.Instance.isDay ? BiomeGPS.Instance.data.dayMusic : BiomeGPS.Instance.data.nightMusic);
            }
            else
            {
                ChangeAmbient("invasion");
            }
                
        }
    }
}
