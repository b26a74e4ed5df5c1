/*
 * Lets a player equip, unequip and level a familiar over the network. The owning client checks its
 * FamiliarBag for an unlock, then asks the server by Command to destroy any current familiar and
 * spawn the chosen prefab at the follow point with the saved level and XP, which the server then
 * hands to FamiliarFollower. Console commands unlock and equip through the static Instance, which
 * only the client with authority sets.
 */
using Dravirel.MONNetwork.Core;
using UnityEngine;
using Mirror;
using DebuggingEssentials;

namespace Dravirel.Familiars
{
    
public class FamiliarOwner : NetworkBehaviour
{
    public Familiar currentFamiliar;
    public Transform point;
    public static FamiliarOwner Instance;
    public string equippedFamiliarId;

    private void Start()
    {
        if (hasAuthority)
        {
            FamiliarOwner.Instance = this;
        }
    }

    public void AddXpOnFamiliar(int value)
    {
        CmdAddXpOnFamiliar(value);
    }

    [Command]
    public void CmdAddXpOnFamiliar(int value)
    {
        if (currentFamiliar != null)
        {
            // No XP is added once the familiar reaches level 25.
            if (currentFamiliar.currentLevel >= 25)
            {
                return;
            }
            this.currentFamiliar.AddXP(value);
        }
    }

    public string GetNoyahID()
    {
        NoyahID noyahID = GetComponent<NoyahID>();
        if (noyahID != null)
        {
            return noyahID.GetID();
        }

        // Without a NoyahID component the id is "-1", the string that FamiliarBrain compares with
        // the local id.
        return "-1";
    }

    [ConsoleCommand("EquipFamiliar", "Unloack a Familiar")]
    public static void EquipFamiliarStatic(string id)
    {
        AddFamiliarStatic(id);
        // Instance is set only on the client with authority, in Start, so before then this call
        // has no object to equip on.
        Instance.EquipFamiliar(id);
    }

    public void EquipFamiliar(string id)
    {
        // A locked or unknown id does nothing, and equippedFamiliarId is set only after the unlock
        // check passes.
        if (FamiliarBag.Instance.IsFamiliarUnlocked(id))
        {
            equippedFamiliarId = id;
            FamiliarState state = FamiliarBag.Instance.GetFamiliar(id);
            if (state != null)
            {
                CmdEquipFamiliar(id, state.level, state.currentXp);
            }
        }
    }

    [ConsoleCommand("AddFamiliar", "Unloack a Familiar")]
    public static void AddFamiliarStatic(string id)
    {
        FamiliarBag.Instance.UnlockFamiliar(id);
    }

    public void UnequipFamiliar()
    {
        // The local id is cleared before the server destroys the familiar.
        equippedFamiliarId = "";
        CmdUnequipFamiliar();
    }

    [Command]
    public void CmdUnequipFamiliar()
    {
        if (currentFamiliar != null)
        {
            NetworkServer.Destroy(currentFamiliar.gameObject);
        }
    }

    [Command]
    public void CmdEquipFamiliar(string id, int level, int xp)
    {
        // Equipping always replaces any familiar that is already out.
        if (currentFamiliar != null)
        {
            NetworkServer.Destroy(currentFamiliar.gameObject);
        }

        var prefab = FamiliarDatabase.instance.GetFamiliar(id);
        GameObject spawn = Instantiate(prefab, point.position, Quaternion.identity);
        currentFamiliar = spawn.GetComponent<Familiar>();
        // Owner, XP and level are set on the instance before NetworkServer.Spawn.
        currentFamiliar.Owner = this;
        currentFamiliar.currentXp = xp;
        currentFamiliar.currentLevel = level;
        NetworkServer.Spawn(spawn);
        FamiliarFollower follower = spawn.GetComponent<FamiliarFollower>();
        // The follower gets its point and owner only here on the server.
        follower.Load(point, this);
    }

    [ClientRpc]
    public void RpcUpdateXp(string id, int currentLevel, int currentXp)
    {
        // Only the owning client writes the level and XP back into its FamiliarBag.
        if (hasAuthority)
        {
            FamiliarBag.Instance.UpdateFamiliar(id, currentLevel, currentXp);
        }
    }
}
}
