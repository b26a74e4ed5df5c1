using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The Unity player: loads the boot scene, then the menu, and runs frames while it reads typed lines.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadNow(Scenes.Boot);
        EngineHost.Step();
        if (EngineHost.QuitRequested)
        {
            Console.WriteLine("The game quit.");
            return 0;
        }
        SceneManager.LoadScene(Scenes.Menu);
        EngineHost.Step();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            if (!LineReader.Run(line)) break;
        return 0;
    }
}
