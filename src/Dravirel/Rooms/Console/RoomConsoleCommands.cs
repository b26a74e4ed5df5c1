/*
 * Registers a console command named Travel that passes the typed destination straight to the
 * player passport's travel request.
 */
using UnityEngine;

namespace Dravirel.Rooms.Console
{
	using DebuggingEssentials;
	using MONGeneral;
	using Rooms;
    
    
	public static class RoomConsoleCommands
    {
        [ConsoleCommand("Travel", "Travel for a Room using the room system")]
        public static void Travel(string where)
        {
	        MON.playerPassport.RequestTravel(where);
        }
    }
}
