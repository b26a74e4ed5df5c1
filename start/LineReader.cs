using System;
using System.Globalization;
using DebuggingEssentials;
using UnityEngine;

/// <summary>
/// The player's hands: each typed line is one action, and one frame runs after it. Lines that start with ':'
/// are the host's (wait, keys, clicks, quit); the others go to the game's developer console.
/// </summary>
public static class LineReader
{
    /// <summary>Runs one typed line; false once the game has ended.</summary>
    public static bool Run(string line)
    {
        line = line?.Trim();
        if (string.IsNullOrEmpty(line)) { EngineHost.Step(); return !EngineHost.QuitRequested; }
        var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case ":quit":
                Application.Quit();
                return false;
            case ":wait":
                EngineHost.RunSeconds(Number(parts, 1, 1f));
                return !EngineHost.QuitRequested;
            default:
                if (line.StartsWith(":")) Console.WriteLine("Unknown host command: " + parts[0]);
                else RuntimeConsole.Execute(line);
                break;
        }
        EngineHost.Step();
        return !EngineHost.QuitRequested;
    }

    static float Number(string[] parts, int index, float fallback)
        => parts.Length > index && float.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : fallback;
}
