/*
 * Shows a popup with a message on every client when the server calls SendSystemMessage.
 */
using Mirror;
using TMPro;
using UnityEngine;

public class Notification : NetworkBehaviour {
    
    public TextMeshProUGUI TextMesh;
    public GameObject PopUp;
    
    void Start() {
        
    }

    public void SendSystemMessage(string message) {
        RpcSendNotification(message);
    }

    [ClientRpc]
    public void RpcSendNotification(string message) {
        // Switching off then on restarts the popup even if it is already showing.
        PopUp.SetActive(false);
        PopUp.SetActive(true);
        // With a one-in-999999999 roll, a fixed text is shown instead.
        if (Random.Range(0, 999999999) == 2019) {
            TextMesh.text = "Fidicizin senutei u numr dah POSCAN aih nau?";
        } else {
            TextMesh.text = message;
        }
    }
}
