/*
 * Sends Score to the local Photon player's score when it changes, and caches the last sent value
 * so the call runs only on a change.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Photon.Pun.UtilityScripts;

public class ScoreHelper : MonoBehaviour
{
    public int Score;
    private int _currentScore;

    private void Start()
    {
        
    }


    private void Update()
    {
        if (PhotonNetwork.LocalPlayer != null && this.Score != this._currentScore)
        {
            this._currentScore = this.Score;
            PhotonNetwork.LocalPlayer.SetScore(this.Score);
        }
    }
}
