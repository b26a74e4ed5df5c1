/*
 * Gives each networked player a server-made GUID and a display name, both synced. The owning
 * client sets the static Instance and asks the server to store its character's name, or "Player"
 * when no save or character is loaded. Pressing Y logs the name and ID of every tagged player.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerName : NetworkBehaviour
{
    [SyncVar] public string ID;
    [SyncVar] public string playerName;
    public static PlayerName Instance;
    public List<PlayerName> names = new List<PlayerName>();

    void Start()
    {
        if (isServer)
        {
            ID = System.Guid.NewGuid().ToString();
        }


        if (!hasAuthority) return;

        Instance = this;

        if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null) CmdSetName(NoyahSave.Instance.currentCharacter.name);
        else CmdSetName("Player");
        
    }

    [Command]
    public void CmdSetName(string playerName)
    {
        this.playerName = playerName;
    }

    public void Update()
    {
        if (!hasAuthority) return;

        if (Input.GetKeyDown(KeyCode.Y))
        {
            GetPlayersName();
        }
    }

    public List<PlayerName> GetPlayerList()
    {
        // The same list object is cleared and refilled on every call, so references returned
        // earlier change too.
        names.Clear();
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < gos.Length; i++)
        {
            var name = gos[i].GetComponent<PlayerName>();
            if (name != null) names.Add(name);
        }

        return names;
    }

    public void GetPlayersName()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < gos.Length; i++)
        {
            var name = gos[i].GetComponent<PlayerName>();
            if (name != null) name.Print();
        }
    }

    public void Print()
    {
        Debug.Log("---------------------");
        Debug.Log(playerName);
        Debug.Log(ID);
        Debug.Log("---------------------");
    }
}
