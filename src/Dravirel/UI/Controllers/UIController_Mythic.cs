/*
 * Shows the mythic-run HUD each frame. While RoomClusterManager reports a mythic run and the
 * Passport location is one of a fixed set of codes, the timer text, its colour and the rank are
 * copied from the manager and the group is made visible. Otherwise both texts are cleared and the
 * group is hidden. Nothing is cached, so the display follows the manager's values frame by frame.
 */
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TordeVel.Internationalization;

namespace Dravirel.UI.Controllers
{
    public class UIController_Mythic : MonoBehaviour
    {
        public TextMeshProUGUI timer;
        public TextMeshProUGUI rank;
        public CanvasGroup fade;

        private void Update()
        {
            if (RoomClusterManager.Instance != null && RoomClusterManager.Instance.n_isRunningMythic)
            {
                // The location must equal one of these codes exactly under C# ordinal string
                // comparison; any other location hides the HUD even during a mythic run.
                if (Passport.Instance.whereIam == "co1" ||
                    Passport.Instance.whereIam == "co2" ||
                    Passport.Instance.whereIam == "co3" ||
                    Passport.Instance.whereIam == "co4" ||
                    Passport.Instance.whereIam == "co5" ||
                    Passport.Instance.whereIam == "w1" ||
                    Passport.Instance.whereIam == "w2" ||
                    Passport.Instance.whereIam == "w3" ||
                    Passport.Instance.whereIam == "di1" ||
                    Passport.Instance.whereIam == "di3" ||
                    Passport.Instance.whereIam == "dj1" ||
                    Passport.Instance.whereIam == "dj3" ||
                    Passport.Instance.whereIam == "hd1" ||
                    Passport.Instance.whereIam == "hd3" ||
                    Passport.Instance.whereIam == "od1" ||
                    Passport.Instance.whereIam == "od3" ||
                    Passport.Instance.whereIam == "vr" ||
                    Passport.Instance.whereIam == "vc")
                {
                    fade.alpha = 1;
                    timer.text = RoomClusterManager.Instance.n_currentTime;
                    Color hexColor;
                    // n_color is held without the leading '#', which TryParseHtmlString expects,
                    // so it is prepended here.
                    ColorUtility.TryParseHtmlString("#" + RoomClusterManager.Instance.n_color, out hexColor);
                    timer.color = hexColor;
                    // The shown rank is the cluster level minus one, so a level 4 cluster reads
                    // "Mythic 3" when the localized string falls back to its default.
                    rank.text = InternationalizationManager.GetString("mythic", 0, "Mythic") + " " + (RoomClusterManager.Instance.currentCluster.level - 1);
                }
                else
                {
                    timer.text = string.Empty;
                    rank.text = string.Empty;
                    fade.alpha = 0;
                }
            }
            else
            {

                timer.text = string.Empty;
                rank.text = string.Empty;
                fade.alpha = 0;
            }
        }
    }
}
