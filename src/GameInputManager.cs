/*
 * Maps named actions to two keys each, a primary and a secondary, and reports an input as true
 * when either key fires. The static constructor fills the map from keyMaps and defaults by index
 * before any member is used. SetKeyMap rebinds only the primary key.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameInputManager
{
    //practice using static contructor
    static GameInputManager()
    {
        InitializeDictionary();
    }

    const int inputMapSize = 3;
    const int buttonMatrixSize = 2;

    static Dictionary<string, KeyCode[]> keyMapping;

    /// <summary>
    /// The order must match the rows of defaults, because they are paired by index.
    /// </summary>
    static string[] keyMaps = {"Attack", "Crouch", "Dash"};

    static KeyCode[][] defaults = {
        new KeyCode[buttonMatrixSize]{KeyCode.Mouse0,KeyCode.Joystick1Button3},
        new KeyCode[buttonMatrixSize]{KeyCode.S,KeyCode.S},
        new KeyCode[buttonMatrixSize]{KeyCode.LeftShift,KeyCode.Joystick1Button1}
    };

    private static void InitializeDictionary()
    {
        keyMapping = new Dictionary<string, KeyCode[]>();

        for (int i = 0; i < keyMaps.Length;i++)
        {
            // The dictionary holds the defaults arrays themselves, so rebinding a key also changes
            // the entry in defaults.
            keyMapping.Add(keyMaps[i], defaults[i]);
        }
    }

    //BIND HANDLER 
    public static void SetKeyMap(string keyMap, KeyCode key)
    {
        if (!keyMapping.ContainsKey(keyMap)){
            // Unknown names are rejected here; the query methods below instead throw
            // KeyNotFoundException from the dictionary indexer.
            throw new System.ArgumentException("Invalid KeyMap in SetKeyMap: " + keyMap);
        }

        // Slot 0 is the primary key; slot 1, the secondary, is left unchanged.
        keyMapping[keyMap][0] = key;
    }

    //INPUT HANDLER INTERFACE
    public static bool GetKeyDown(string keyMap)
    {
        return Input.GetKeyDown(keyMapping[keyMap][0]) || Input.GetKeyDown(keyMapping[keyMap][1]);
    }

    public static bool GetKey(string keyMap)
    {
        return Input.GetKey(keyMapping[keyMap][0]) || Input.GetKey(keyMapping[keyMap][1]);
    }

    public static bool GetKeyUp(string keyMap)
    {
        return Input.GetKeyUp(keyMapping[keyMap][0]) || Input.GetKeyUp(keyMapping[keyMap][1]);
    }
}
