/*
 * Level and XP display with a level cap. Once Level.Instance.current reaches maxLvl, it shows
 * "MAX", the cap and a full bar, and it ignores later level data and XP popups. Below the cap, it
 * shows level data and spawns pooled level-up and XP popups at the Level object.
 */
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using TordeVel.Internationalization;
using MEC;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.UI.RPG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIController_Leveling : MonoBehaviour
{
    public TextMeshProUGUI currentLevel;
    public Image progressBar;
    public Image bgBar;
    public TextMeshProUGUI xpDetail;

    public float maxLvl = 60f;

    private PXJuicyProgressBar pb;

    private void Start()
    {
        pb = new PXJuicyProgressBar(progressBar, bgBar, false);
        MessageDispatcher.AddListener("LevelData", OnLevelData);
        MessageDispatcher.AddListener("LevelUp", OnLevelUp);

        // Load waits frame by frame until LevelManager exists and only then subscribes to OnGetXP.
        Timing.RunCoroutine(Load());
    }

    private IEnumerator<float> Load()
    {
        while (LevelManager.Instance == null) {
            yield return 0;
        }

        LevelManager.Instance.OnGetXP += OnGetXP;
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("LevelData", OnLevelData);
        MessageDispatcher.RemoveListener("LevelUp", OnLevelUp);

        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.OnGetXP -= OnGetXP;
        }
    }

    private void Update()
    {
        // Runs every frame so the capped display overrides what was written before; with maxLvl 60
        // the level text reads "60".
        if (Level.Instance.current >= maxLvl) {
            xpDetail.text = "MAX";
            // The level text shows the cap.
            currentLevel.text = maxLvl.ToString();
            progressBar.fillAmount = 1;
            return;
        }
    }

    public void OnLevelUp(IMessage message)
    {
        GameObject go = Lean.Pool.LeanPool.Spawn(LevelManager.Instance.levelUpParticle,
                                                    CombatUIConfig.Instance.IngameCanvas, false);
        go.transform.position = Level.Instance.transform.position;

        go.GetComponent<ParticleSystem>().Play();

        GameObject go2 = Lean.Pool.LeanPool.Spawn(LevelManager.Instance.levelUpText,
                                                    CombatUIConfig.Instance.IngameCanvas, false);
        go2.transform.position = Level.Instance.transform.position;

        go2.GetComponent<DamagePopup>().Initialize();
    }

    public void OnGetXP(int value)
    {
        // No XP popup is shown at or above the cap.
        if (Level.Instance.current >= maxLvl) return;

        GameObject go = Lean.Pool.LeanPool.Spawn(LevelManager.Instance.xpMeter,
                                                    CombatUIConfig.Instance.IngameCanvas, false);

        go.transform.position = Level.Instance.transform.position;
        go.GetComponent<DamagePopup>().Initialize(value + " XP");
    }

    public void OnLevelData(IMessage message)
    {
        // Returning here stops a late "LevelData" message from overwriting the MAX display.
        if (Level.Instance.current >= maxLvl) {
            return;
        }
        // Index 0 is the level, indices 1 and 2 fill "a/b XP", and index 3 sets the bar.
        int[] data = (int[]) message.Data;

        pb.SetProgress(data[3]);

        currentLevel.text = data[0].ToString();
        xpDetail.text = string.Format("{0}/{1} XP", data[1], data[2]);
    }
}
