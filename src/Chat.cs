/*
 * Runs a networked chat box. When editing ends, the local player's text gets a hero name prefix
 * coloured per hero and goes to the server, where only that prefix keeps rich-text markup. The
 * server then broadcasts the message to every client, and each client adds it to a scrolling
 * history. Selecting the input field or receiving a message shows the panels at full alpha, and a
 * delayed FadeOut restarts two MEC coroutines that fade them to zero. The history is capped at
 * messageLimit entries, oldest first out, and Instance is set only in Start.
 */
using UnityEngine.UI;
using UnityEngine;
using MEC;
using System.Collections.Generic;
using TMPro;
using Mirror;
using UnityEngine.EventSystems;
using Lean.Pool;
using Dravirel;
using Dravirel.RPG;
using Dravirel.UI.Navigation;

public class Chat : NetworkBehaviour
{

    /// <summary>
    /// With 0 or less the fade loop never runs and the group drops straight to alpha 0.
    /// </summary>
    public float historyFadeOutTime = 5f;
    public float inputFadeOutTime = 5f;
    /// <summary>
    /// Seconds between sending or receiving a message and the start of both fades.
    /// </summary>
    public float delayAfterNewMessage = 3f;

    [Header("Parameters")]
    [ColorUsage(true)]
    public Color allureColor;
    [ColorUsage(true)]
    public Color ninnColor;
    [ColorUsage(true)]
    public Color rhysColor;
    [ColorUsage(true)]
    public Color vylatColor;
    [ColorUsage(true)]
    public Color lanceColor;
    [ColorUsage(true)]
    public Color consoleColor;
    [Space(10)]
    public float messageLimit;

    [Header("References")]
    public CanvasGroup historyFade;
    public CanvasGroup inputFade;
    public GameObject history;
    public RectTransform mainParent;
    public TMP_InputField inputField;

    [Header("Assets")]
    public GameObject textPrefab;

    /// <summary>
    /// Spawned text objects in arrival order; index 0 is the oldest and the only one removed when
    /// the limit is passed.
    /// </summary>
    private List<GameObject> messages = new List<GameObject>();

    /// <summary>
    /// Handles of the running fades, kept so showing a panel or restarting the fade can kill the
    /// old coroutine first.
    /// </summary>
    private CoroutineHandle historyCoroutine;
    private CoroutineHandle inputCoroutine;

	public static Chat Instance;

    public void Start()
    {
        Instance = this;

        // The body sent is whatever text is in the field when editing ends.
        inputField.onEndEdit.AddListener(SendText);
        // Selecting the field stops both fades and shows history and input at full alpha.
        inputField.onSelect.AddListener(ShowHistory);
        inputField.onSelect.AddListener(ShowInput);
    }

    public void ShowHistory(string text)
    {
        // Without the kill, a fade already running would keep lowering alpha right after this sets
        // it to 1. A FadeOut already scheduled by Invoke is not cancelled here and still starts
        // later.
        Timing.KillCoroutines(historyCoroutine);
        historyFade.alpha = 1;
    }

    public IEnumerator<float> FadeHistory()
    {
        // Linear fade: with historyFadeOutTime 5 at 60 frames per second, each frame lowers alpha
        // by about 0.0033, and alpha reaches about 0 after 5 seconds.
        float counter = 0;
        historyFade.alpha = 1f;

        while(counter < historyFadeOutTime)
        {
            float delta = Time.deltaTime;
            counter += delta;
            historyFade.alpha -= delta / historyFadeOutTime;
            
            // Yielding 0f makes MEC resume the loop on the next frame.
            yield return 0f;
        }

        // The summed per-frame steps seldom land exactly on 0, so the end value is forced.
        historyFade.alpha = 0;
    }

    public void ShowInput(string text)
    {
        Timing.KillCoroutines(inputCoroutine);
        inputFade.alpha = 1;
    }

    public IEnumerator<float> FadeInput()
    {
        float counter = 0;
        inputFade.alpha = 1f;

        while (counter < inputFadeOutTime)
        {
            float delta = Time.deltaTime;
            counter += delta;
            // Same linear step as FadeHistory, applied to the input group over inputFadeOutTime.
            inputFade.alpha -= delta / inputFadeOutTime;
            yield return 0f;
        }

        inputFade.alpha = 0;
    }

    void SendText(string text)
    {
        // The body comes from the field while the emptiness check uses the event argument; empty
        // text sends nothing.
        string msg = inputField.text;
        if(text.Equals(""))
            return;

        Heroes hero = Hero.Instance.heroes;
        string heroColor = string.Empty;
        // A hero without a case leaves heroColor empty, giving the prefix "<color=#>", which
        // RestrictMarkup still accepts.
        switch(hero)
        {
            case Heroes.Allure:
                heroColor = ColorUtility.ToHtmlStringRGB(allureColor);
                break;
            case Heroes.Ninn:
                heroColor = ColorUtility.ToHtmlStringRGB(ninnColor);
                break;
            case Heroes.Rhys:
                heroColor = ColorUtility.ToHtmlStringRGB(rhysColor);
                break;
            case Heroes.Vylat:
                heroColor = ColorUtility.ToHtmlStringRGB(vylatColor);
                break;
            case Heroes.Lance:
                heroColor = ColorUtility.ToHtmlStringRGB(lanceColor);
                break;
            default:
                break;
        }

        // With hero Ninn, a red ninnColor and text hi, this builds "<color=#FF0000>Ninn</color>
        // hi", the exact prefix shape RestrictMarkup looks for.
        string fullMsg = "<color=#" + heroColor +">" + hero + "</color> " + msg;
        CmdChat(fullMsg);
        // Each sent message schedules its own FadeOut, so several can be pending at once.
        Invoke(nameof(FadeOut), delayAfterNewMessage);
        inputField.text = "";

		GameMenusController.Instance.Disable(false);
    }

    public void FadeOut()
    {
        // Both old fades are killed before new ones start, so two coroutines never lower the same
        // alpha together.
        Timing.KillCoroutines(historyCoroutine, inputCoroutine);
        historyCoroutine = Timing.RunCoroutine(FadeHistory());
        inputCoroutine = Timing.RunCoroutine(FadeInput());
    }

    /// <summary>
    /// Any client may call this. The server filters the markup before the ClientRpc sends the
    /// result to all clients, so a client's own formatting is not passed on as is.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdChat(string message) => RpcWriteText(RestrictMarkup(message));

    /// <summary>
    /// A zero-width space after every '&lt;' keeps a tag from starting there while the text looks
    /// the same.
    /// </summary>
    private static string EscapeRichText(string text) => text.Replace("<", "<\u200B");

    // Keeps the coloured hero name prefix and shows the rest of the message as plain text.
    private static string RestrictMarkup(string message)
    {
        if (message == null)
            return string.Empty;

        const string open = "<color=#";
        const string close = "</color> ";
        // Tracing "<color=#FF0000>Ninn</color> hi": colorEnd is 14, the first '>' after the
        // opening, and nameEnd is 19, where "</color> " starts. That gives color "FF0000" and name
        // "Ninn".
        int colorEnd = message.StartsWith(open, System.StringComparison.Ordinal) ? message.IndexOf('>', open.Length) : -1;
        int nameEnd = colorEnd >= 0 ? message.IndexOf(close, colorEnd, System.StringComparison.Ordinal) : -1;
        if (nameEnd >= 0)
        {
            string color = message.Substring(open.Length, colorEnd - open.Length);
            string name = message.Substring(colorEnd + 1, nameEnd - colorEnd - 1);
            // The colour must be empty or six characters that parse as a hex colour, and the name
            // must exactly match a Heroes member name.
            bool colorValid = color.Length == 0 || (color.Length == 6 && ColorUtility.TryParseHtmlString("#" + color, out _));
            if (colorValid && System.Enum.IsDefined(typeof(Heroes), name))
                return message.Substring(0, nameEnd + close.Length) + EscapeRichText(message.Substring(nameEnd + close.Length));
        }

        // A message that fails any check is escaped whole, so even its prefix shows as literal
        // text.
        return EscapeRichText(message);
    }

    [ClientRpc]
    public void RpcWriteText(string message) => WriteText(message);

    public void WriteText(string message, bool console = false)
    {
        GameObject newText = LeanPool.Spawn(textPrefab, history.transform, false);
        // With console set, a "System:" label in consoleColor is prepended, and the message is
        // shown without passing through RestrictMarkup.
        newText.GetComponent<TextMeshProUGUI>().text = console ? "<color=#" + ColorUtility.ToHtmlStringRGB(consoleColor) + ">System:</color> " + message : message;

        messages.Add(newText);

        // Only one entry is removed per call, which is enough since each call adds only one.
        if (messages.Count > messageLimit)
        {
            Destroy(messages[0].gameObject);
            messages.RemoveAt(0);
        }

        // Only the history is shown again here; the input group keeps its current alpha.
        ShowHistory("");
        Invoke(nameof(FadeOut), delayAfterNewMessage);
        Rebuilder.Rebuild(mainParent);
    }
}
