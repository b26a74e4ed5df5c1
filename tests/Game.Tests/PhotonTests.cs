using System.Linq;
using Doozy.Engine.UI;
using Dravirel.Game;
using Dravirel.World;
using Photon.Pun;
using Project.Framework;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Photon-era lobby: rooms on the offline Photon client, the room list, a room's password.</summary>
    public class PhotonTests
    {
        [Fact]
        public void J52_ARoomsPasswordLetsThePlayerJoinItAndTheWorldLoads()
        {
            // Connected to the (in-process) Photon server, the player asks to join the first room entry: its password is asked.
            ChunkTests.OpenLobby();
            LineReader.Run(":click MasterCanvas/Play/Connect");
            LineReader.Run(":click MasterCanvas/Worlds/Create");
            LineReader.Run(":click MasterCanvas/Rooms/Room0/Join");
            var popup = UIPopup.VisiblePopups.Last(p => p != null && p.PopupName == "Keyboard");
            Assert.Equal("Password", popup.Data.Labels[1].GetComponent<TextMeshProUGUI>().text);

            // A wrong password leaves the player in the lobby, the keyboard open.
            popup.Data.Labels[0].GetComponent<TMP_InputField>().text = "guess";
            LineReader.Run(":click MasterCanvas/Rooms/Room0/Enter");
            Assert.False(PhotonNetwork.InRoom);
            Assert.True(popup.IsVisible);

            popup.Data.Labels[0].GetComponent<TMP_InputField>().text = "ROOM_PASSWORD";
            // The right one sends the player on and the world loads (the entry, shown before the list's first refresh, names
            // no room on the server, so the join itself is refused).
            LineReader.Run(":click MasterCanvas/Rooms/Room0/Enter");
            LineReader.Run(":wait 3.5");
            Assert.NotEmpty(GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>().chunks);
        }

        [Fact]
        public void ASinglePlayerRoomIsOfflineAndAnOnlineRoomNeedsAServer()
        {
            ChunkTests.OpenLobby();
            LineReader.Run(":click MasterCanvas/Play/Offline");
            Assert.True(PhotonNetwork.OfflineMode);
            Assert.Equal(("Game Room", 5), (PhotonNetwork.CurrentRoom.Name, (int)PhotonNetwork.CurrentRoom.MaxPlayers));

            // An online room leaves offline mode; not connected to the Photon server, no room is made.
            LineReader.Run(":click MasterCanvas/Play/Host");
            Assert.False(PhotonNetwork.OfflineMode);
            Assert.False(PhotonNetwork.InRoom);
        }

        [Fact]
        public void ConnectingJoinsTheLobbyAndTheEmptyRoomListHidesEveryEntry()
        {
            ChunkTests.OpenLobby();
            var rooms = Object.FindObjectsOfType<GameRoom>();
            Assert.Equal(PhotonLobby.Rooms, rooms.Length);
            // The list is refreshed only after the first roomRefreshRate (2 s) of play.
            LineReader.Run(":click MasterCanvas/Play/Connect");
            Assert.All(rooms, r => Assert.True(r.gameObject.activeSelf));

            LineReader.Run(":wait 2");
            LineReader.Run(":click MasterCanvas/Play/Connect");
            LineReader.Run(":wait 3");
            Assert.Equal(("0.1pa", "sa"), (PhotonNetwork.GameVersion, PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion));
            Assert.True(PhotonNetwork.IsConnected);
            Assert.All(rooms, r => Assert.False(r.gameObject.activeSelf));
        }

        [Fact]
        public void AMultiplayerWorldIsSavedAmongTheMultiplayerWorlds()
        {
            ChunkTests.OpenLobby();
            GameObject.Find("MasterCanvas/Worlds/Name").GetComponent<TMP_InputField>().text = "Shared";
            LineReader.Run(":click MasterCanvas/Worlds/Create");
            LineReader.Run(":click MasterCanvas/Worlds/MultiPlayer");
            LineReader.Run(":click MasterCanvas/Play/Offline");
            LineReader.Run(":click MasterCanvas/Play/Start");
            LineReader.Run(":wait 3.5");

            Assert.True(PersistenceManager.isMultiplayer);
            Assert.Equal("Shared", PersistenceManager.GetWorld(Dravirel.Game.World.index, true).name);
            Assert.Null(PersistenceManager.GetWorld(Dravirel.Game.World.index, false));
            PersistenceManager.isMultiplayer = false;
        }

        [Fact]
        public void J52_TheOldNetworkManagersRoomLoadsTheLevelAndSpawnsTheHeroWithItsCamera()
        {
            // The old session's scene, opened as a new player would: Login connects to the (in-process) Photon server.
            if (PhotonNetwork.IsConnected) PhotonNetwork.Disconnect();
            Scenes.Open(PhotonNetworkScene.Name);
            LineReader.Run("");
            LineReader.Run(":type NetworkCanvas/Login/Name Ana");
            LineReader.Run(":click NetworkCanvas/Login/Enter");
            Assert.Equal("Ana", PhotonNetwork.NickName);
            Assert.Null(GameObject.Find("NetworkCanvas/Login"));

            // No room "Match" yet: the join fails and the manager creates it, then loads the level and spawns the hero.
            LineReader.Run(":type NetworkCanvas/Room/Name Match");
            LineReader.Run(":click NetworkCanvas/Room/Join");
            LineReader.Run(":wait 1");
            Assert.Equal(("Match", 5), (PhotonNetwork.CurrentRoom.Name, (int)PhotonNetwork.CurrentRoom.MaxPlayers));
            Assert.Null(GameObject.Find("NetworkCanvas/Room"));
            var hero = GameObject.Find("OldHero(Clone)");
            var camera = Object.FindObjectOfType<Cinemachine.CinemachineVirtualCamera>();
            Assert.Equal(hero.transform, camera.Follow);
            Assert.Equal(camera.GetComponent<CameraShake>(), hero.GetComponent<HeroCombatController>().myCameraShakeComponent);
            // It stands on the ground of the additive level, the session's scene still loaded.
            Assert.InRange(hero.transform.position.y, -1.1f, -0.4f);
            Assert.NotNull(GameObject.Find("NetworkCanvas"));
            var mob = Object.FindObjectOfType<Noyah.AI.V2.GroundMelee>();
            float mobX = mob.transform.position.x;

            // Its HeroController runs it on Unity's axes and idles it when released; a held jump lifts it, and it lands.
            var mover = hero.GetComponent<HeroController>();
            LineReader.Run(":axis Horizontal 1 0.1");
            LineReader.Run(":wait 0.2");
            Assert.InRange(hero.transform.position.x, 5, 40);
            Assert.IsType<Idle>(mover.stateMachine.currentState);
            // Fire1 as the mob walks past it: the first strike's clip puts the sword out, whose damager calls OnMobHit on it
            // (the mob to its right, the hit frame stop and the melee hit particle).
            var log = new System.Collections.Generic.List<string>();
            System.Action<LogType, string> listen = (type, text) => log.Add(text);
            Debug.Logged += listen;
            foreach (var line in new[] { ":wait 0.5", ":press Fire1", ":wait 0.1" }) LineReader.Run(line);
            Debug.Logged -= listen;
            Assert.Contains("DIREITA!", log);
            Assert.Equal(0f, hero.GetComponent<Animator>().speed);
            Assert.NotNull(GameObject.Find("MeleeHitParticle(Clone)"));
            LineReader.Run(":hold Jump 0.3");
            Assert.True(hero.transform.position.y > 1);
            LineReader.Run(":wait 2");
            Assert.True(mover.grounded);
            // The level's V2 ground mob paces it: its first way is east, at 3 units a second, and it turns to face it.
            Assert.True(mob.transform.position.x > mobX + 3 && mob.facingRight);
            // Run again, each press after a pause starts the combo over and swings the sword as well.
            LineReader.Run(":axis Horizontal 1 0.1");
            var blade = GameObject.Find("OldHero(Clone)/Sword").GetComponent<BoxCollider2D>();
            foreach (var step in new[] { "atk_1", "atk_1" })
            {
                foreach (var line in new[] { ":wait 1", ":press Fire1", ":wait 0.15" }) LineReader.Run(line);
                Assert.True(hero.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(step) && blade.enabled);
            }
        }
    }
}
