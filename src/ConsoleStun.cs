using Dravirel.GameInput;
using Dravirel.RPG;
using UnityEngine;


public class ConsoleStun : MonoBehaviour
{
    public static ConsoleStun Instance;
    public bool open = false;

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

        // Stun is reapplied every frame while open and removed every frame otherwise.
        if (open == true)
            Swift.Instance.AddStun(1f);
        else
            Swift.Instance.RemoveStun();
    }
}
