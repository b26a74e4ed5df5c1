/*
 * A crystal building that listens for the InvasionEnd message from Awake to OnDestroy. When that
 * message arrives, if its object is active and its container still has hp above zero, it asks the
 * container to spawn a chest on every client.
 */
using com.ootii.Messages;
using Dravirel.Item;
using Dravirel.Item.Scriptable;

namespace Dravirel.Buildings
{
    public class Crystal : Building
    {
        private void Awake()
        {
            MessageDispatcher.AddListener("InvasionEnd", RHandler);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("InvasionEnd", RHandler);
        }

        void RHandler(IMessage rmessage)
        {
            if (gameObject.activeInHierarchy && container.CurrentHP > 0)
            {
                Chest();
            }
        }

        public void Chest()
        {
            // The chest id is not read by RpcSpawnChest; the prefab depends only on the corruption
            // level.
            container.SpawnChest("bee");
        }
    }
}
