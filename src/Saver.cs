/*
 * Save writes the hero and then the world, and it is triggered either by the SaveNoyah message or
 * by a loop that runs every 90 seconds. Every save is skipped until the 30-second entry timer
 * stops waiting. Each write schedules a delayed backup of the same data. Each step catches and
 * logs its own exceptions, so one failing step does not stop the steps after it.
 */
using Dravirel.Helpers;
using System.Collections;
using UnityEngine;
using com.ootii.Messages;

public class Saver : MonoBehaviour
{
    public PXTimer _entryTimer = new PXTimer();
    public bool HasCharacterInWorld => Dravirel.RPG.Stats.Instance != null;
    public bool shouldSaveWorld = false;

    private void Start()
    {
        _entryTimer.StartTimer(30f, false);
        MessageDispatcher.AddListener("SaveNoyah", RHandler);
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("SaveNoyah", RHandler);
    }

    private void RHandler(IMessage rmessage)
    {
        Save();
    }

    public void StartAutoSave()
    {
        // Stopping any running loop first keeps only one AutoSave loop alive, even if this is
        // called repeatedly.
        StopCoroutine("AutoSave");
        StartCoroutine("AutoSave");
    }

    public IEnumerator AutoSave()
    {
        while (true)
        {
            yield return new WaitForSeconds(90f);
            try
            {
                Save();
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }

            // Achievement data is sent as a batch 5 seconds after each auto-save attempt.
            yield return new WaitForSeconds(5f);
            if (NoyahAchievements.Instance != null)
                NoyahAchievements.Instance.BatchSendSteamData(false);
        }
    }

    public void Save()
    {
        if (_entryTimer.Waiting)
            return;

        try
        {
            SaveHero();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        try
        {
            SaveWorld();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    public void SaveWorld()
    {
        // World saving also needs shouldSaveWorld, which starts false, so no world is saved until
        // something sets it.
        if (NoyahSave.Instance != null && shouldSaveWorld && HasCharacterInWorld && NoyahSave.Instance.currentWorld != null)
        {
            NoyahSave.Instance.SaveWorld();

            Invoke(nameof(BackupWorld), 1.5f);
        }
    }

    public void SaveHero()
    {
        if (NoyahSave.Instance != null && HasCharacterInWorld && NoyahSave.Instance.currentCharacter != null)
        {
            NoyahSave.Instance.SaveCharacter();

            // The backup runs 2 seconds later, and misc data is saved only alongside a hero save.
            Invoke(nameof(BackupHero), 2f);

            try
            {
                SaveMisc();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public void BackupHero()
    {
        NoyahSave.Instance.BackupCharacter();
    }

    public void BackupWorld()
    {
        NoyahSave.Instance.BackupWorld();
    }

    public void SaveMisc()
    {
        if (NoyahSave.Instance != null)
        {
            NoyahSave.Instance.SaveMisc();
        }
    }


}
