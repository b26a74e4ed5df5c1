/*
 * Turns one text line into input and advances the game. Host commands starting with ':' press
 * buttons and keys through both Rewired player 0 and Input, click or hover UI objects found by
 * GameObject.Find path, set text fields, or print texts; any other line goes to
 * RuntimeConsole.Execute. Commands that hold input for a time return straight after
 * EngineHost.RunSeconds or Step, while the rest break out of the switch to a shared Step. Hover
 * keeps the last hovered object in a static field between calls, so pointer exit reaches it on the
 * next hover.
 */
using System;
using System.Globalization;
using DebuggingEssentials;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's hands: each typed line is one action, and one frame runs after it. Lines that start with ':'
/// are the host's (wait, actions, keys, clicks, quit); the others go to the game's developer console.
/// </summary>
public static class LineReader
{
    /// <summary>Runs one typed line; false once the game has ended.</summary>
    public static bool Run(string line)
    {
        // Null and blank lines both land here and only advance one frame.
        line = line?.Trim();
        if (string.IsNullOrEmpty(line)) { EngineHost.Step(); return !EngineHost.QuitRequested; }
        // Runs of spaces give no empty tokens, and parts[0] always exists because the trimmed line
        // is not empty.
        var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var player = ReInput.players.GetPlayer(0);
        // A guarded case whose part count is too low doesn't match, so a bare ':press' reaches
        // default and prints as an unknown command.
        switch (parts[0])
        {
            case ":quit":
                Application.Quit();
                // Returns false without stepping another frame.
                return false;
            case ":wait":
                // ':wait' alone runs one second; ':wait 2.5' runs two and a half.
                EngineHost.RunSeconds(Number(parts, 1, 1f));
                return !EngineHost.QuitRequested;
            // The button is down for exactly one frame and then released; the early return skips
            // the shared Step.
            case ":press" when parts.Length > 1:
                player.PressButton(parts[1]);
                Input.SetButton(parts[1], true);
                EngineHost.Step();
                Input.SetButton(parts[1], false);
                return !EngineHost.QuitRequested;
            case ":hold" when parts.Length > 1:
                player.HoldButton(parts[1], Number(parts, 2, 1f));
                Input.SetButton(parts[1], true);
                EngineHost.RunSeconds(Number(parts, 2, 1f));
                Input.SetButton(parts[1], false);
                return !EngineHost.QuitRequested;
            case ":axis" when parts.Length > 2:
                // parts[2] is the value and parts[3] the time: ':axis Horizontal -1 0.5' holds -1
                // for half a second, then sets 0.
                player.HoldButton(parts[1], Number(parts, 3, 1f), Number(parts, 2, 0f));
                Input.SetAxis(parts[1], Number(parts, 2, 0f));
                EngineHost.RunSeconds(Number(parts, 3, 1f));
                Input.SetAxis(parts[1], 0f);
                return !EngineHost.QuitRequested;
            case ":key" when parts.Length > 1:
                // Key names match KeyCode ignoring case; an unknown name still gets the shared
                // Step.
                if (!Enum.TryParse(parts[1], true, out KeyCode key)) { Console.WriteLine("Unknown key: " + parts[1]); break; }
                Input.SetKey(key, true);
                EngineHost.Step();
                Input.SetKey(key, false);
                // The key is down for one Step and released before the shared Step, so ':key'
                // advances two frames.
                break;
            case ":click" when parts.Length > 1:
                // The path is the whole rest of the line, so it may contain spaces, though the
                // message shows only its first word.
                var button = Find(line.Substring(parts[0].Length).Trim())?.GetComponent<Button>();
                // A button that isn't interactable is passed over without a message.
                if (button == null) Console.WriteLine("No button at " + parts[1]);
                else if (button.IsInteractable()) button.onClick.Invoke();
                break;
            case ":rclick" when parts.Length > 1:
            case ":dclick" when parts.Length > 1:
                var doozy = Find(line.Substring(parts[0].Length).Trim())?.GetComponent<Doozy.Engine.UI.UIButton>();
                if (doozy == null) Console.WriteLine("No button at " + parts[1]);
                else if (parts[0] == ":rclick") doozy.ExecuteRightClick();
                else doozy.ExecuteDoubleClick();
                break;
            case ":hover":
                // Without a path, the pointer leaves whatever it was on.
                Hover(parts.Length > 1 ? Find(line.Substring(parts[0].Length).Trim()) : null);
                break;
            case ":select" when parts.Length > 1:
                EventSystem.current?.SetSelectedGameObject(Find(line.Substring(parts[0].Length).Trim()));
                break;
            case ":toggle" when parts.Length > 1:
                var toggle = Find(line.Substring(parts[0].Length).Trim())?.GetComponent<Toggle>();
                if (toggle == null) Console.WriteLine("No toggle at " + parts[1]);
                else toggle.OnPointerClick(new PointerEventData(EventSystem.current));
                break;
            case ":pclick" when parts.Length > 1:
                var clicked = Find(line.Substring(parts[0].Length).Trim());
                if (clicked == null) Console.WriteLine("Nothing at " + parts[1]);
                else ExecuteEvents.Execute<IPointerClickHandler>(clicked, new PointerEventData(EventSystem.current), (h, d) => h.OnPointerClick((PointerEventData)d));
                break;
            // Here parts[1] and parts[2] are single tokens, so neither path may contain a space.
            case ":drag" when parts.Length > 2:
                // A long press on the first stack, the pointer moved onto the second, and the button released there.
                var from = Find(parts[1])?.GetComponent<Doozy.Engine.UI.UIButton>();
                if (from == null) { Console.WriteLine("No button at " + parts[1]); break; }
                Input.SetKey(KeyCode.Mouse0, true);
                from.ExecuteLongClick();
                Hover(Find(parts[2]));
                EngineHost.Step();
                // Mouse0 stays down through the long click and one frame over the target, and is
                // released before the shared Step.
                Input.SetKey(KeyCode.Mouse0, false);
                break;
            case ":type" when parts.Length > 1:
                var field = Find(parts[1]);
                UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(field);
                // The text is whatever follows the field path: ':type Canvas/Name hello world'
                // sets 'hello world'. The search for the path starts after the command word.
                var typed = line.Substring(line.IndexOf(parts[1], parts[0].Length) + parts[1].Length).Trim();
                if (field?.GetComponent<TMP_InputField>() is TMP_InputField tmp) tmp.text = typed;
                else if (field?.GetComponent<InputField>() is InputField plain) plain.text = typed;
                else Console.WriteLine("No field at " + parts[1]);
                break;
            case ":submit" when parts.Length > 1:
                var events = UnityEngine.EventSystems.EventSystem.current;
                // Deselects only when the named object is the one currently selected; otherwise
                // nothing changes.
                if (events != null && events.currentSelectedGameObject != null && events.currentSelectedGameObject == Find(parts[1])) events.SetSelectedGameObject(null);
                break;
            case ":show" when parts.Length > 1:
                var root = Find(line.Substring(parts[0].Length).Trim());
                if (root == null) { Console.WriteLine("Nothing at " + parts[1]); break; }
                // TextMeshPro texts print before legacy Text ones, each covering the object and
                // its active descendants.
                foreach (var t in root.GetComponentsInChildren<TMP_Text>()) Console.WriteLine(t.name + ": " + t.text);
                foreach (var t in root.GetComponentsInChildren<Text>()) Console.WriteLine(t.name + ": " + t.text);
                break;
            default:
                if (line.StartsWith(":")) Console.WriteLine("Unknown host command: " + line);
                else RuntimeConsole.Execute(line);
                break;
        }
        EngineHost.Step();
        return !EngineHost.QuitRequested;
    }

    static GameObject Find(string path) => GameObject.Find(path);

    /// <summary>
    /// Survives between lines so the next Hover can send pointer exit to it.
    /// </summary>
    static GameObject hovered;

    /// <summary>Moves the pointer onto an object (null: off the UI): the one it leaves gets pointer exit, the new
    /// one pointer enter, and the mouse stands on it (a UI object's position is its screen point).</summary>
    static void Hover(GameObject target)
    {
        var data = new PointerEventData(EventSystem.current);
        if (hovered != null) ExecuteEvents.Execute<IPointerExitHandler>(hovered, data, (h, d) => h.OnPointerExit((PointerEventData)d));
        hovered = target;
        if (target == null) return;
        Input.mousePosition = target.transform.position;
        ExecuteEvents.Execute<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
    }

    /// <summary>
    /// Uses the invariant culture, so '0.5' parses on any locale. A missing or unparsable token
    /// gives the fallback, so ':hold Jump abc' holds for one second.
    /// </summary>
    static float Number(string[] parts, int index, float fallback)
        => parts.Length > index && float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : fallback;
}
