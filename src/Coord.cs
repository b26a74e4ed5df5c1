/*
 * Writes the local player's world coordinate into a text label each frame, mapping the player's
 * transform position through GPS to an x/y coordinate.
 */
using UnityEngine;
using TMPro;

using Dravirel.Singletons;
using Dravirel.World;

public class Coord : MonoBehaviour
{
        public TextMeshProUGUI coord;

        // Update is called once per frame
        void Update()
        {
                // Nothing is shown until a player unit exists.
                if(PlayerManager.unit == null)
                  return;
                WorldCoordinate wc = GPS.GetPositionInWorld(PlayerManager.instance.transform.position);
                coord.text = "x:" + wc.coordinate.x + " y:" + wc.coordinate.y;
        }
}
