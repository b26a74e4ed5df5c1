/*
 * Static menu choices read when the game starts: singleplayer, host, address and Steam flags;
 * Reset restores the local singleplayer defaults.
 */
using UnityEngine;

public static class MenuCommunicator
{
    public static bool isSingleplayer = true;
    public static string address = "localhost";
    public static bool isHost = true;
    public static bool isSteam = false;

    public static void Reset()
    {
        MenuCommunicator.isSingleplayer = true;
        MenuCommunicator.address = "localhost";
        MenuCommunicator.isHost = true;
        MenuCommunicator.isSteam = false;
    }
}
