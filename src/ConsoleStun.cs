using Dravirel.GameInput;
using Dravirel.RPG;
using UnityEngine;


public class ConsoleStun : MonoBehaviour
{
    public static ConsoleStun Instance;
    public bool open = false;
    bool stunning;

    private void Start()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Swift.Instance == null)
            return;

        // The console toggles only in the editor.
        if (ButtonHolder.player.GetButtonDown("Console") && Application.isEditor == true)
            open = !open;

        // Stun is reapplied every frame while open and removed once it closes (other stuns run their course).
        if (open == true)
            Swift.Instance.AddStun(1f);
        else if (stunning)
            Swift.Instance.RemoveStun();
        stunning = open;
    }
}
