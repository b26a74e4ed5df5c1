/*
 * Pairs a queued craft with its UI slot and its queue. Run passes the container to queue.CraftAll
 * only once, because the working flag makes later calls do nothing until something clears it.
 */
using Project.Framework.Crafting;
using Dravirel.UI.Crafting;

namespace Dravirel.Crafting
{
    [System.Serializable]
    public class CraftableContainer
    {
        public Craftable info;
        public CraftableSlot slot;
        public bool working;
        public CraftingQueue queue;

        public void Run()
        {
            if (!working)
            {
                working = true;
                queue.CraftAll(this);
            }
        }
    }
}
