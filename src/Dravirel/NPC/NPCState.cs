/*
 * Plain data pairing an NPC's name with its NPCStates value and its NPC record.
 */
using Dravirel.Game;

namespace Dravirel.NPC
{
	public class NPCState
    {
        public string name;
        public NPCStates state;
        public Dravirel.NPCS.NPC npc;
    }
}
