using System.Collections.Generic;
using Dravirel.RPG;
using Dravirel.UI;
using Dravirel.UI.Navigation;
using Dravirel.UI.Tooltips;
using Mirror;
using Project.Game.UI.Controllers;
using TMPro;
using TordeVel.DataBinding.UI;
using TordeVel.Internationalization;
using Dravirel.UI.DataBinding.Contexts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>The world scene's interface: the debug tool server, the languages, the menus and their controller,
/// the chat and the system notice, as the scene holds them under its canvas.</summary>
public static class WorldInterface
{
    public static void Build(GameObject prefabs, GameObject hero)
    {
        // The chat names the local hero; the hero prefab carries it (added once, whoever adds it first).
        if (hero.GetComponent<Hero>() == null) hero.AddComponent<Hero>().heroes = Heroes.Vylat;

        // The testers' tool server on the loopback port.
        WorldScene.Obj("ToolManager").AddComponent<ToolManager>();

        // Languages: English loads at the start; the options menu switches and remembers the choice.
        WorldScene.Obj("IntlStart").AddComponent<IntlStart>();
        var canvas = WorldScene.Obj("UI");
        WorldScene.Obj("EventSystem").AddComponent<EventSystem>();
        WorldScene.Obj("ConsoleStun").AddComponent<ConsoleStun>();
        if (Object.FindObjectOfType<Tooltip_Item>() == null) TooltipItem(canvas);

        var menus = WorldScene.Obj("Menus", canvas);
        var controller = menus.AddComponent<GameMenusController>();
        controller.gameMenus = new List<GameMenu>();
        foreach (var name in new[] { "Inventory", "Profile", "Bestiary" })
            controller.gameMenus.Add(new GameMenu { id = name.ToLowerInvariant(), inputAction = name, UIPrefab = Panel(menus, name) });
        controller.interactionMenus = new List<InteractionMenu>();
        controller.pause = Random(menus, "pause", "Pause");
        controller.options = Random(menus, "options", "Options");
        controller.map = Random(menus, "map", "Map");
        controller.death = Random(menus, "death", "Death");
        controller.papyrus = Random(menus, "papyrus", "Papyrus");
        controller.credits = Random(menus, "credits", "Credits");
        controller.chat = Random(menus, "chat", "ChatInput");

        Text(controller.pause.UIPrefab, "Title", "pause_title", "Pause");
        Text(controller.options.UIPrefab, "Title", "options_title", "Options");
        var languages = WorldScene.Obj("Languages").AddComponent<LanguageSelector>();
        languages.languageChanged = new UnityEngine.Events.UnityEvent();
        languages.delay = 0.5f;
        foreach (var (name, code) in new[] { ("English", InternationalizationManager.EN), ("Portugues", InternationalizationManager.PT) })
            Button(controller.options.UIPrefab, name).onClick.AddListener(() => languages.SetLanguage(code));
        Button(controller.pause.UIPrefab, "Options").onClick.AddListener(() => controller.Enable("options"));
        Button(controller.pause.UIPrefab, "Credits").onClick.AddListener(() => controller.Enable("credits"));

        // The credits' player and the death screen's counter stay awake beside the menus they fill.
        var creditsPlayer = WorldScene.Obj("CreditsPlayer", canvas);
        var credits = creditsPlayer.AddComponent<UIController_Credits>();
        credits.audioListener = WorldScene.Obj("AudioListener").AddComponent<AudioListener>();
        credits.videoPlayer = creditsPlayer.AddComponent<VideoPlayer>();
        credits.videoPlayer.targetTexture = new RenderTexture();

        // The death screen counts what the hero loses.
        var deathScreen = WorldScene.Obj("DeathScreen", canvas);
        var death = deathScreen.AddComponent<UIController_Death>();
        death.canvasGroup = controller.death.UIPrefab.AddComponent<CanvasGroup>();
        death.source = deathScreen.AddComponent<AudioSource>();
        death.fadeInDuration = 0.5f;
        death.maxItemsDuration = 0.5f;
        for (int i = 0; i < 3; i++) death.textMoney.Add(WorldScene.Obj("Money" + i, controller.death.UIPrefab).AddComponent<TextMeshProUGUI>());
        for (int i = 0; i < 6; i++) death.textRelics.Add(WorldScene.Obj("Relic" + i, controller.death.UIPrefab).AddComponent<TextMeshProUGUI>());

        // The game-over view and its context, bound by name.
        var over = WorldScene.Obj("GameOver", canvas);
        var context = over.AddComponent<GameOverContext>();
        context.GameOverView = Panel(over, "View");
        var days = WorldScene.Obj("Days", context.GameOverView);
        days.AddComponent<TextMeshProUGUI>();
        var binder = days.AddComponent<TextBinder>();
        binder.Context = typeof(GameOverContext).ToString();
        binder.Property = "daysPassed";
        var exit = Button(context.GameOverView, "Exit").gameObject.AddComponent<ButtonBinder>();
        exit.Context = binder.Context;
        exit.Method = nameof(GameOverContext.ExitMenu);

        Chat(canvas, prefabs, controller.chat.UIPrefab);

        var notice = WorldScene.Obj("Notification", canvas);
        notice.AddComponent<NetworkIdentity>();
        var notification = notice.AddComponent<Notification>();
        notification.PopUp = WorldScene.Obj("PopUp", notice);
        notification.PopUp.SetActive(false);
        notification.TextMesh = WorldScene.Obj("Text", notification.PopUp).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>The chat: the history that fades, and the input line that the chat menu shows.</summary>
    static void Chat(GameObject canvas, GameObject prefabs, GameObject input)
    {
        var box = WorldScene.Obj("Chat", canvas);
        box.AddComponent<RectTransform>();
        box.AddComponent<NetworkIdentity>();
        var chat = box.AddComponent<Chat>();
        chat.messageLimit = 20;
        chat.historyFadeOutTime = chat.inputFadeOutTime = 5f;
        chat.delayAfterNewMessage = 3f;
        chat.vylatColor = new Color(0.5f, 0.8f, 1f);
        chat.consoleColor = Color.yellow;
        chat.mainParent = (RectTransform)box.transform;
        chat.history = WorldScene.Obj("History", box);
        chat.historyFade = chat.history.AddComponent<CanvasGroup>();
        chat.inputFade = input.AddComponent<CanvasGroup>();
        chat.inputField = WorldScene.Obj("Field", input).AddComponent<TMP_InputField>();
        var line = WorldScene.Prefab(prefabs, "ChatLine");
        line.AddComponent<TextMeshProUGUI>();
        chat.textPrefab = line;
    }

    static void TooltipItem(GameObject canvas)
    {
        var go = WorldScene.Obj("ItemTooltip", canvas);
        var tip = go.AddComponent<Tooltip_Item>();
        tip.tooltipContainer = go;
        go.AddComponent<RectTransform>();
        tip.tooltipObject = WorldScene.Obj("Box", go);
        tip.tooltipObject.AddComponent<RectTransform>();
        tip.tooltipObject.SetActive(false);
    }

    static RandomMenu Random(GameObject parent, string id, string name) => new RandomMenu { id = id, UIPrefab = Panel(parent, name) };

    static GameObject Panel(GameObject parent, string name)
    {
        var go = WorldScene.Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    static IntlText Text(GameObject parent, string name, string key, string text)
    {
        var go = WorldScene.Obj(name, parent);
        go.AddComponent<TextMeshProUGUI>();
        var intl = go.AddComponent<IntlText>();
        intl.key = key;
        intl.defaultText = text;
        return intl;
    }

    static Button Button(GameObject parent, string name)
    {
        var go = WorldScene.Obj(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }
}
