/*
 * Test object whose server draws a random int in 0 to 202320329 into a SyncVar; every machine then
 * displays the synced value on screen.
 */
using Mirror;
using UnityEngine;

namespace Dravirel.DefinitiveNetwork.Testing
{
    public class SceneObjectTest : NetworkBehaviour
    {
        [SyncVar] public int rand;

        void Start()
        {
            if (isServer)
            {
                rand = UnityEngine.Random.Range(0, 202320330);
            }
        }

        private void OnGUI()
        {
            GUI.Label(new Rect(200, 10, 400, 40), rand.ToString());
        }
    }
}
