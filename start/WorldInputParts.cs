using Dravirel.GameInput;
using Dravirel.Sensors;
using Dravirel.UI.Controllers;
using Dravirel.UI.DataBinding.Contexts;
using TordeVel.Input;
using UnityEngine;
using UnityEngine.UI;

/// <summary>MONWorld's smaller input parts: the inventory's list of players to drop an item to (a toggle each, which
/// selects it), the game-over view's Confirm (it exits as the Exit button does, whose button shows only for keyboard
/// and mouse) with its key hint per controller, and the shop sign over the hero's head while the vendor is its
/// interaction target.</summary>
public static class WorldInputParts
{
    public static void Build(GameObject hero)
    {
        var inventory = Object.FindObjectOfType<UIController_Inventory>(true);
        var players = WorldScene.Obj("DropPlayers", inventory.gameObject);
        for (int i = 0; i < 4; i++)
        {
            var entry = WorldScene.Obj("Player" + i, players);
            var drop = entry.AddComponent<DropPlayer>();
            entry.AddComponent<Toggle>().onValueChanged.AddListener(on => drop.Selected = on);
            entry.SetActive(false);
            inventory.dropPlayer.Add(drop);
        }

        var over = Object.FindObjectOfType<GameOverContext>(true);
        var view = over.GameOverView;
        var confirm = view.AddComponent<InputActionTrigger>();
        confirm.keyName = "Confirm";
        confirm.OnInput = new UnityEngine.Events.UnityEvent();
        confirm.OnInput.AddListener(over.ExitMenu);
        var hint = WorldScene.Obj("ConfirmHint", view).AddComponent<DynamicObjectByInput>();
        (hint.xbox, hint.playstation, hint.pc) = (WorldScene.Obj("Xbox", hint.gameObject), WorldScene.Obj("PlayStation", hint.gameObject), WorldScene.Obj("PC", hint.gameObject));
        var byController = view.AddComponent<DynamicObjectController>();
        byController.ControllerType = Rewired.ControllerType.Keyboard;
        byController.objects = new System.Collections.Generic.List<GameObject> { view.transform.Find("Exit").gameObject };

        var sign = WorldScene.Obj("ShopSign", hero);
        sign.transform.localPosition = new Vector3(0f, 2.5f, 0f);
        var shown = sign.AddComponent<ActiveByInteraction>();
        (shown.obj, shown.tag) = (WorldScene.Obj("Sign", sign), "Vendor");
    }
}
