// Stand-in for Doozy's back button: while enabled, the Back input (Escape) sends the "Back" game event.
using UnityEngine;

namespace Doozy.Engine.UI.Input
{
    public class BackButton : MonoBehaviour
    {
        public const string BackButtonEventName = "Back";

        void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape)) GameEventMessage.SendEvent(BackButtonEventName, gameObject);
        }
    }
}
