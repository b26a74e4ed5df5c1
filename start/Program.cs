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
        Player.Step();
        if (Player.QuitRequested)
        {
            Console.WriteLine("The game quit.");
            return 0;
        }
        SceneManager.LoadScene(Scenes.Menu);
        Player.Step();
        string line;
        while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
            if (!LineReader.Run(line)) break;
        return 0;
    }
}
