using UnityEngine;

/// <summary>
/// MONWorld's connecting view on the canvas: UIController_Connecting waits for the local hero's Stats, then hides the
/// view a second later; after its try time (60 s) without them it shows and selects its disconnect notice.
/// </summary>
public static class WorldConnecting
{
    public static void Build(GameObject canvas)
    {
        var view = WorldScene.Obj("Connecting", canvas);
        var connecting = view.AddComponent<Dravirel.UI.Controllers.UIController_Connecting>();
        connecting.disconnect = WorldScene.Obj("Disconnect", view);
        connecting.disconnect.SetActive(false);
    }
}
