/*
 * Serializable perk entry; CURRENT_VERSION is static, shared rather than stored per perk.
 */
using Dravirel.UI;
using Dravirel.Helpers;

[System.Serializable]
public class PerkState
{
	public string id;
	public int amount;
	public static int CURRENT_VERSION = 55;
	public int resetVersion;
}
