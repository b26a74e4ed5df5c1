using Dravirel.DefinitiveNetwork;
using UnityEngine;

/// <summary>The lobby's session choice: single player, host or join (by the address typed in its field), each a
/// NetworkSelector whose Join, the button's click, sets the world's session flags before Start.</summary>
public static class PhotonLobbySession
{
    public static void Build(Transform play)
    {
        var session = MenuUi.Child(play, "Session");
        var address = MenuUi.Field(session.transform, "Address");
        foreach (var (name, single, host) in new[] { ("SinglePlayer", true, true), ("HostGame", false, true), ("JoinGame", false, false) })
        {
            var button = MenuUi.Button(session.transform, name);
            var selector = button.gameObject.AddComponent<NetworkSelector>();
            (selector.IPadressField, selector.isSinglePlayer, selector.isHost) = (address, single, host);
            button.onClick.AddListener(selector.Join);
        }
    }
}
