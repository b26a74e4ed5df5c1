using System.Linq;
using Dravirel.Rooms;
using Dravirel.UI.Controllers;
using Dravirel.UI.General;
using Dravirel.UI.Navigation;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The bestiary page (opened by the Bestiary action): its controller walks the world's room list (the biome
/// rooms f0...h1 of Assets/Data/rooms.tsv with their spawn tables) and lists an entry per mob and biome; the entry
/// selected shows its name, sprite, killed mark and loot. The page is laid out on a canvas grid: the list over two
/// columns, the details in the third.</summary>
public static class WorldBestiary
{
    public static void Build(GameObject prefabs)
    {
        var page = Object.FindObjectOfType<GameMenusController>().gameMenus.First(m => m.id == "bestiary").UIPrefab;
        page.AddComponent<RectTransform>().sizeDelta = new Vector2(1200f, 600f);
        var grid = page.AddComponent<CanvasGrid>();
        (grid.columns, grid.rows, grid.padding) = (3, 1, new Vector2(10f, 10f));

        var bestiary = page.AddComponent<UIController_Bestiary>();
        bestiary.roomList = Object.FindObjectOfType<RoomManager>().roomList;
        bestiary.mobContainer = Cell(page, "Mobs", grid, 1, 0);
        var details = Cell(page, "Details", grid, 2, 2);
        bestiary.mobName = Text("Name", details);
        bestiary.mobSprite = WorldScene.Obj("Sprite", details).AddComponent<Image>();
        bestiary.killed = WorldScene.Obj("Killed", details);
        bestiary.killed.AddComponent<Image>();
        var loot = WorldScene.Obj("Loot", details);
        for (int i = 0; i < 4; i++)
        {
            var slot = WorldScene.Obj("Loot" + i, loot).AddComponent<Visualizer_ItemScriptable>();
            slot.image = slot.gameObject.AddComponent<Image>();
            slot.fade = slot.gameObject.AddComponent<CanvasGroup>();
            slot.gameObject.SetActive(false);
            bestiary.loot.Add(slot);
        }
        // The first entry is focused each time the page opens.
        bestiary.firstSelected = page.AddComponent<SetSelectedOnEnable>();

        // An entry: a selectable name.
        var entry = WorldScene.Prefab(prefabs, "MobEntry");
        entry.AddComponent<Image>();
        entry.AddComponent<Button>();
        entry.AddComponent<Visualizer_Mob>().mobName = Text("Name", entry);
        bestiary.visualizerPrefab = entry;
    }

    static GameObject Cell(GameObject page, string name, CanvasGrid grid, int far, int near)
    {
        var go = WorldScene.Obj(name, page);
        go.AddComponent<RectTransform>();
        var cell = go.AddComponent<CanvasGridElement>();
        (cell.column, cell.row, cell.parent) = (new[] { far, near }, new[] { 0, 0 }, grid);
        return go;
    }

    static TextMeshProUGUI Text(string name, GameObject parent) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();
}
