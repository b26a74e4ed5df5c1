using System;
using Doozy.Engine;
using Dravirel.Framework;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The main menu's prefabs, as the scene's assets hold them: each card's button runs its click.</summary>
public static class MenuPrefabs
{
    /// <summary>A world card: name, day, corruption and its fill.</summary>
    public static GameObject WorldCard(Transform parent)
    {
        var card = MenuUi.Child(parent, "WorldCard");
        var visualizer = card.AddComponent<Visualizer_World>();
        visualizer.nameTxt = MenuUi.Text(card.transform, "Name");
        visualizer.dayTxt = MenuUi.Text(card.transform, "Day");
        visualizer.corruptionTxt = MenuUi.Text(card.transform, "Corruption");
        visualizer.fill = MenuUi.Child(card.transform, "Fill").AddComponent<Image>();
        MenuButtonCall.Add(card, visualizer, nameof(visualizer.ClickedInvoker));
        return card;
    }

    /// <summary>A hero card: name, level, corruption, and one hidden image and name plate per hero, in enum order.</summary>
    public static GameObject HeroCard(Transform parent)
    {
        var card = MenuUi.Child(parent, "HeroCard");
        var visualizer = card.AddComponent<Visualizer_Hero>();
        visualizer.nameTxt = MenuUi.Text(card.transform, "Name");
        visualizer.levelTxt = MenuUi.Text(card.transform, "Level");
        visualizer.corruptionTxt = MenuUi.Text(card.transform, "Corruption");
        var images = MenuUi.Child(card.transform, "Images");
        var names = MenuUi.Child(card.transform, "Names");
        foreach (var hero in Enum.GetNames(typeof(SelectedCharacter.Characters)))
        {
            var image = MenuUi.Child(images.transform, hero);
            image.AddComponent<Image>();
            image.SetActive(false);
            visualizer.heroImages.Add(image);
            var plate = MenuUi.Child(names.transform, hero);
            plate.SetActive(false);
            visualizer.heroName.Add(plate);
        }
        MenuButtonCall.Add(card, visualizer, nameof(visualizer.ClickedInvoker));
        return card;
    }

    /// <summary>A saved-world button for InstantiateWorldButtons: NewWorld and a Button, with the name text.</summary>
    public static GameObject WorldSlot(Transform parent)
    {
        var slot = MenuUi.Child(parent, "WorldSlot");
        slot.AddComponent<NewWorld>().textMesh = MenuUi.Text(slot.transform, "Name");
        slot.AddComponent<Button>();
        return slot;
    }
}

/// <summary>
/// A prefab button's persistent onClick call, as the prefab's data holds it: copies of the prefab get it too
/// (the Button stand-in gives each copy a fresh event, since run-time listeners are not copied).
/// </summary>
public class MenuButtonCall : MonoBehaviour
{
    public MonoBehaviour target;
    public string method;

    public static void Add(GameObject go, MonoBehaviour target, string method)
    {
        go.AddComponent<Button>();
        var call = go.AddComponent<MenuButtonCall>();
        call.target = target;
        call.method = method;
    }

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
    }
}

/// <summary>Small builders for the menu's UI objects.</summary>
public static class MenuUi
{
    public static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static TextMeshProUGUI Text(Transform parent, string name) => Child(parent, name).AddComponent<TextMeshProUGUI>();

    public static TMP_InputField Field(Transform parent, string name) => Child(parent, name).AddComponent<TMP_InputField>();

    public static Button Button(Transform parent, string name, UnityAction onClick = null)
    {
        var button = Child(parent, name).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A Doozy game-event listener: the action runs when the named event is sent.</summary>
    public static void OnEvent(Transform parent, string gameEvent, UnityAction action)
    {
        var listener = Child(parent, gameEvent).AddComponent<GameEventListener>();
        listener.GameEvent = gameEvent;
        listener.Event.AddListener(action);
    }
}
