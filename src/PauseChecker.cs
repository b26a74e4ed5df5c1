/*
 * Updates pause-menu widgets every frame. On a Steam multiplayer host it shows the code button and
 * texts; otherwise, while the pause menu is inactive, it clears the input field and shows the eye
 * object.
 */
using UnityEngine;
using TMPro;
using Dravirel.DefinitiveNetwork;
using Dravirel.Game;
using UnityEngine.SceneManagement;

public class PauseChecker : MonoBehaviour
{
    public GameObject pause;
    public GameObject CodeButton;
    public GameObject Texts;
    public TMP_InputField input;
    public GameObject eye;


    private bool isServer;

    private void Awake() {
    }

    // Update is called once per frame
    void Update() {
        if(World.isSteamMultiplayer && NetworkInfo.isServer) {
            CodeButton.SetActive(true);
            Texts.SetActive(true);
        }else if(!pause.activeInHierarchy) {
            input.text = "";
            eye.SetActive(true);
        }
    }

    // Binding this method with button onClick
    public void GetInviteCode() {
    }
}
