/*
 * Shows the level, XP text and XP progress from "LevelData" messages, and spawns pooled level-up
 * and XP popups at the Level object's position. It subscribes to LevelManager's OnGetXP in Start,
 * so LevelManager.Instance must exist by then; OnDestroy removes each subscription.
 */
using com.ootii.Messages;
using TordeVel.Internationalization;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.UI.RPG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelingUIManager : MonoBehaviour
{
    public TextMeshProUGUI currentLevel;
    public Image progressBar;
    public Image bgBar;
    public TextMeshProUGUI xpDetail;

    private PXJuicyProgressBar pb;

    private void Start()
    {
        pb = new PXJuicyProgressBar(progressBar, bgBar, false);
        MessageDispatcher.AddListener("LevelData", OnLevelData);
        MessageDispatcher.AddListener("LevelUp", OnLevelUp);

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

    public void OnLevelUp(IMessage message)
    {
        // Spawned from the pool under the in-game canvas and then moved to the Level object's
        // position.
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
        GameObject go = Lean.Pool.LeanPool.Spawn(LevelManager.Instance.xpMeter,
                                                    CombatUIConfig.Instance.IngameCanvas, false);

        go.transform.position = Level.Instance.transform.position;
        // The popup text is the amount followed by " XP", so 25 shows as "25 XP".
        go.GetComponent<DamagePopup>().Initialize(value + " XP");
    }

    public void OnLevelData(IMessage message)
    {
        // Payload as read here: index 0 is the level text, indices 1 and 2 fill "a/b XP" (40 and
        // 100 give "40/100 XP"), and index 3 sets the bar.
        int[] data = (int[]) message.Data;

        pb.SetProgress(data[3]);

        currentLevel.text = data[0].ToString();
        xpDetail.text = string.Format("{0}/{1} XP", data[1], data[2]);
    }
}
