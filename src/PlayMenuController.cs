/*
 * Starts a session from the play menu. Each public entry point stores the trimmed address field in
 * MenuCommunicator, sets whether this instance hosts and whether it uses Steam, then loads the
 * MONWorld scene.
 */
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayMenuController : MonoBehaviour {

	public TMP_InputField inputField;

	void Awake () {
		MessageDispatcher.SendMessage("OlaMundo", 0f);
	}

	void GetAddress () {
		MenuCommunicator.Reset();
		MenuCommunicator.address = inputField.text.Trim();
	}

	void GoToGame () {
		SceneManager.LoadScene("MONWorld");
	}

	/// <summary>
	/// The four entry points differ only in the isHost and isSteam pair they set, and each loads
	/// the scene after setting it.
	/// </summary>
	public void HostIP () {
		GetAddress();
		MenuCommunicator.isHost = true;
		MenuCommunicator.isSteam = false;
		GoToGame();
	}

	public void HostSteam () {
		GetAddress();
		MenuCommunicator.isHost = true;
		MenuCommunicator.isSteam = true;
		GoToGame();
	}

	public void JoinIP () {
		GetAddress();
		MenuCommunicator.isHost = false;
		MenuCommunicator.isSteam = false;
		GoToGame();
	}

	public void JoinSteam () {
		GetAddress();
		MenuCommunicator.isHost = false;
		MenuCommunicator.isSteam = true;
		GoToGame();
	}
}
