using System.Collections.Generic;
using Dravirel.Navigation;
using UnityEngine;

/// <summary>Menu parts of the chunk world and the main menu: the HUD's tab controller (the Inventory action opens and
/// closes the bag window, Pause opens the pause menu; the bag's vendor overlay and the storage window are what it
/// resets on closing; the money its slots find) with the helper that keeps it enabled; on each gate builder, its list scrolled to the selected
/// gate, its fixed-size scrollbar and the first usable gate selected; the chest window's focus kept on its grid; the main menu's background that drifts against the mouse.</summary>
public static class ChunkUiParts
{
    public static void Build()
    {
        var hud = GameObject.Find("HUD");
        var bag = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Item.Inventory>();
        bag.vendor = WorldScene.Obj("Vendor", bag.inventory);
        bag.vendor.SetActive(false);
        bag.storage = hud.transform.Find("StorageWindow").gameObject;
        // The money shown beside the bag, which its slots find by tag (the unit's wallet, once the unit exists).
        var money = WorldScene.Obj("Money", hud);
        money.tag = "MoneyViewer";
        var viewer = money.AddComponent<Dravirel.Economy.UI.MoneyViewer>();
        for (int i = 0; i < 3; i++) viewer.moneyFields[i] = WorldScene.Obj("Money" + i, money).AddComponent<TMPro.TextMeshProUGUI>();
        Object.FindObjectOfType<Dravirel.UI.UIProvider>().moneyViewer = viewer;
        var pause = WorldScene.Obj("PauseMenu", hud);
        pause.SetActive(false);

        var go = WorldScene.Obj("Tabs", hud);
        go.SetActive(false);
        var tabs = go.AddComponent<TabController>();
        tabs.tabs = new List<Tab>
        {
            new Tab { obj = bag.inventory, tabID = 0, type = "Inventory" },
            new Tab { obj = pause, tabID = -1, type = "Pause" },
        };
        tabs.errorAudio = go.AddComponent<AudioSource>();
        go.AddComponent<LoremTab>();
        go.SetActive(true);

        foreach (var builder in Object.FindObjectsOfType<UW1.GateBuilder>())
        {
            var viewport = WorldScene.Obj("Viewport", builder.gameObject);
            viewport.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
            var scroll = builder.gameObject.AddComponent<UW1.DynamicScroll>();
            scroll.viewport = viewport;
            scroll.content = builder.transform.Find("Gates").gameObject;
            builder.gameObject.AddComponent<AvailabelButton>().buttonGrid = scroll.content;
            WorldScene.Obj("Scrollbar", builder.gameObject).AddComponent<UnityEngine.UI.Scrollbar>().gameObject.AddComponent<Dravirel.UI.Scroll.FixedScrollbarSize>();
        }

        // The chest window: a mouse click puts the focus back on its grid's selected slot, or on the first one.
        var chest = Object.FindObjectOfType<Dravirel.UI.ChestUIController>(true).gameObject;
        var grid = chest.transform.Find("Grid").gameObject.AddComponent<Dravirel.UI.ItemGridStateHolder>();
        grid._eventSystem = GameObject.Find("UI/EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();
        chest.AddComponent<Dravirel.UI.UINavigationPreventClick>()._itemGridStateHolder = grid;
    }

    public static void Menu(Transform canvas)
    {
        var background = new GameObject("Background");
        background.transform.SetParent(canvas, false);
        background.AddComponent<Dravirel.UI.Mouse.MouseResponsive>().scale = 20;
    }
}
