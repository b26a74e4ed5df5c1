/*
 * Drives the pause menu. Each frame it shows the host-only Steam widgets, copies the local Steam
 * user ID into two text fields, and shows the dungeon button only while a room cluster is current.
 * Disabling the menu hides the eye, clears the fade and blanks the shown ID.
 */
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Dravirel.Rooms.Dungeons;
using Dravirel.UI.Navigation;
using Dravirel.Rooms;

public class PauseMenuHandler : MonoBehaviour {

	public GameObject label;
	public GameObject gameObject;
	public GameObject eye;
	public CanvasGroup fade;
	public Button dungeonEnter;

	public TMP_InputField text;
	public TextMeshProUGUI fakeText;
	public Mirror.FizzySteam.FizzySteamworks steamManager;

	void Start () {
		dungeonEnter.onClick.AddListener(() => {

			// Requests travel to the current cluster's entry point, then closes the game menus.
			Passport.Instance.RequestTravel(RoomClusterManager.Instance.currentCluster.entryPoint, "none");
			GameMenusController.Instance.Disable(true);

		});
	}

	void Update () {
		label.SetActive(MenuCommunicator.isHost && MenuCommunicator.isSteam);
		gameObject.SetActive(MenuCommunicator.isHost && MenuCommunicator.isSteam);


		fakeText.text = steamManager.SteamUserID.ToString();
		text.text = steamManager.SteamUserID.ToString();

		// The button is active only while a cluster exists, so the click handler can read the
		// cluster's entry point without meeting null.
		if (RoomClusterManager.Instance.currentCluster != null)
		{
			dungeonEnter.gameObject.SetActive(true);
		}
		else
		{
			dungeonEnter.gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		eye.SetActive(false);
		fade.alpha = 0.0f;
		fakeText.text = "";
	}
}
