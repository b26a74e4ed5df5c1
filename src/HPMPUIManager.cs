/*
 * Keeps the health, shell and mana widgets in step with "HealthData" and "ManaData" messages,
 * whose payload is a float array read by fixed index. Listeners are added in Start and removed in
 * OnDestroy, so a destroyed object stops receiving them. Each juicy bar wraps a fill image
 * together with its background image.
 */
using com.ootii.Messages;
using TordeVel.Internationalization;
using Dravirel.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HPMPUIManager : MonoBehaviour
{
    [Header("Health")]
    public TextMeshProUGUI hpText;
    public TextMeshProUGUI shellPlus;
    public TextMeshProUGUI shellAmount;
    public Image hpProgressBar;
    public Image hpBGProgressBar;
    public Image shellProgressBar;
    public Image shellBgProgressBar;

    private PXJuicyProgressBar juicyProgressBar;
    private PXJuicyProgressBar juicyShellProgressBar;

    private PXJuicyProgressBar manaJuicyProgressBar;

    [Header("Mana")]
    public TextMeshProUGUI manaText;
    public Image manaProgressBar;
    public Image manaBGProgressBar;

    private void Start()
    {
        MessageDispatcher.AddListener("HealthData", OnHealthData);
        MessageDispatcher.AddListener("ManaData", OnManaData);

        manaJuicyProgressBar = new PXJuicyProgressBar(manaProgressBar, manaBGProgressBar, true);
        juicyProgressBar = new PXJuicyProgressBar(hpProgressBar, hpBGProgressBar, true);
        juicyShellProgressBar = new PXJuicyProgressBar(shellProgressBar, shellBgProgressBar, false);
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("HealthData", OnHealthData);
        MessageDispatcher.RemoveListener("ManaData", OnManaData);
    }

    private void OnManaData(IMessage message)
    {
        float[] data = (float[]) message.Data;

        // Index 0 is shown as text and index 2 drives the bar; no other entry is read here.
        manaText.text = data[0].ToString();
        manaJuicyProgressBar.SetProgress(data[2]);
    }

    private void OnHealthData(IMessage message)
    {
        float[] data = (float[]) message.Data;

        hpText.text = data[0].ToString();
        juicyProgressBar.SetProgress(data[2]);
        // Index 5 drives the shell bar and index 4 supplies its number.
        juicyShellProgressBar.SetProgress(data[5]);

        float shellResult = data[4];

        // A positive shell is rounded and shown after a plus sign, so 12.6 reads "+13"; zero or
        // less blanks both texts.
        if (shellResult > 0) {
            shellAmount.text = Mathf.RoundToInt(shellResult).ToString();
            shellPlus.text = "+";
        } else {
            shellAmount.text = "";
            shellPlus.text = "";
        }
    }
}
