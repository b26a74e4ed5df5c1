using System;
using System.Globalization;
using DebuggingEssentials;
using Rewired;
using TMPro;
using UnityEngine;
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
        line = line?.Trim();
        if (string.IsNullOrEmpty(line)) { EngineHost.Step(); return !EngineHost.QuitRequested; }
        var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var player = ReInput.players.GetPlayer(0);
        switch (parts[0])
        {
            case ":quit":
                Application.Quit();
                return false;
            case ":wait":
                EngineHost.RunSeconds(Number(parts, 1, 1f));
                return !EngineHost.QuitRequested;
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
                player.HoldButton(parts[1], Number(parts, 3, 1f), Number(parts, 2, 0f));
                Input.SetAxis(parts[1], Number(parts, 2, 0f));
                EngineHost.RunSeconds(Number(parts, 3, 1f));
                Input.SetAxis(parts[1], 0f);
                return !EngineHost.QuitRequested;
            case ":key" when parts.Length > 1:
                if (!Enum.TryParse(parts[1], true, out KeyCode key)) { Console.WriteLine("Unknown key: " + parts[1]); break; }
                Input.SetKey(key, true);
                EngineHost.Step();
                Input.SetKey(key, false);
                break;
            case ":click" when parts.Length > 1:
                var button = Find(line.Substring(parts[0].Length).Trim())?.GetComponent<Button>();
                if (button == null) Console.WriteLine("No button at " + parts[1]);
                else if (button.IsInteractable()) button.onClick.Invoke();
                break;
            case ":type" when parts.Length > 1:
                var field = Find(parts[1]);
                UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(field);
                var typed = line.Substring(line.IndexOf(parts[1], parts[0].Length) + parts[1].Length).Trim();
                if (field?.GetComponent<TMP_InputField>() is TMP_InputField tmp) tmp.text = typed;
                else if (field?.GetComponent<InputField>() is InputField plain) plain.text = typed;
                else Console.WriteLine("No field at " + parts[1]);
                break;
            case ":submit" when parts.Length > 1:
                var events = UnityEngine.EventSystems.EventSystem.current;
                if (events != null && events.currentSelectedGameObject != null && events.currentSelectedGameObject == Find(parts[1])) events.SetSelectedGameObject(null);
                break;
            case ":show" when parts.Length > 1:
                var root = Find(line.Substring(parts[0].Length).Trim());
                if (root == null) { Console.WriteLine("Nothing at " + parts[1]); break; }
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

    static float Number(string[] parts, int index, float fallback)
        => parts.Length > index && float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : fallback;
}
