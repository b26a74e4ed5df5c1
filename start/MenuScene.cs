using TMPro;
using UnityEngine;

/// <summary>The main menu scene, as Unity's loader would build it.</summary>
public static class MenuScene
{
    /// <summary>The main menu: host or join by address or through Steam.</summary>
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        var menu = new GameObject("PlayMenu");
        menu.transform.SetParent(canvas.transform);
        var field = new GameObject("AddressField");
        field.transform.SetParent(menu.transform);
        var controller = menu.AddComponent<PlayMenuController>();
        controller.inputField = field.AddComponent<TMP_InputField>();
    }
}
