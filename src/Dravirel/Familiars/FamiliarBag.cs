/*
 * Keeps the player's progress for each familiar. Start builds one FamiliarState per prefab in the
 * sibling FamiliarDatabase, locked and at level 0, and states convert to and from plain
 * FamiliarSave records. LoadSave must run after Start, because it only updates states that
 * Populate has already made; save entries whose ids match no state are ignored. The static
 * Instance also supplies the XP and bonus damage curves that the states and FamiliarBrain read.
 */
using Dravirel.Helpers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.Familiars
{
    
[System.Serializable]
public class FamiliarState
{
    public string id;
    public bool unlocked;
    public GameObject prefab;
    public int level = 0;
    public int currentXp = 0;
    /// <summary>
    /// XP needed to finish the current level: the curve is sampled at the next level and rounded
    /// down, so level 0 reads xpPerLevel at 1, and it needs FamiliarBag.Instance to be set.
    /// </summary>
    public int levelXp => Mathf.FloorToInt(FamiliarBag.Instance.xpPerLevel.Evaluate((float)level + 1));
    /// <summary>
    /// Reads the Familiar component on the prefab, not on a spawned familiar.
    /// </summary>
    public Familiar ColdInfo => prefab.GetComponent<Familiar>();

    public FamiliarState()
    {

    }

    public FamiliarState(string id, bool unlocked, GameObject prefab, int level, int currentXp)
    {
        this.id = id;
        this.unlocked = unlocked;
        this.prefab = prefab;
        this.level = level;
        this.currentXp = currentXp;
    }

    public void Lock()
    {
        this.unlocked = false;
    }

    public void Unlock()
    {
        this.unlocked = true;
    }

    public FamiliarSave ToSave()
    {
        return new FamiliarSave
        {
            currentXp = currentXp,
            id = id,
            level = level,
            unlocked = unlocked
        };
    }

    public void FromSave(FamiliarSave save)
    {
        if (save != null)
        {
            // A null save or one with a different id leaves this state unchanged.
            if (save.id == id)
            {
                currentXp = save.currentXp;
                level = save.level;
                unlocked = save.unlocked;
            }
        }
    }
}

/// <summary>
/// Save record that mirrors FamiliarState without the prefab reference, so only the id, unlock
/// flag, level and XP are stored.
/// </summary>
public class FamiliarSave
{
    public string id;
    public bool unlocked;
    public int level = 0;
    public int currentXp = 0;
}

public class FamiliarBag : MonoBehaviour
{
    public static FamiliarBag Instance;
    public List<FamiliarState> states = new List<FamiliarState>();
    [Header("XP")]
    public AnimationCurve xpPerLevel = new AnimationCurve();
    public AnimationCurve bonusDamage = new AnimationCurve();
    private FamiliarDatabase _database;

    public void Start()
    {
        // Instance is set in Start, so scripts that read it before then get null.
        Instance = this;
        _database = GetComponent<FamiliarDatabase>();
        Populate();
    }

    public  void LoadSave(List<FamiliarSave> saves)
    { 
        if (saves != null)
        {
            foreach (FamiliarState familiar in states)
            {
                if (familiar != null)
                {
                    // The first save with a matching id wins, and later duplicates are ignored.
                    FamiliarSave save = saves.FirstOrDefault(s => s != null && s.id == familiar.id);
                    if (save != null)
                    {
                        familiar.FromSave(save);
                    }
                }
            }
        }
    }

    public List<FamiliarSave> GetSave()
    {
        List<FamiliarSave> saves = new List<FamiliarSave>();
        foreach (var familiar in states)
        {
            if (familiar != null)
            {
                saves.Add(familiar.ToSave());
            }
        }

        return saves;
    }


    /// <summary>
    /// Appends without clearing and skips prefabs that have no Familiar component; every state
    /// starts locked at level 0 with 0 XP.
    /// </summary>
    private void Populate()
    {
        foreach (var c in _database.familiars)
        {
            var familiar = c.GetComponent<Familiar>();
            if (familiar != null)
            {
                states.Add(new FamiliarState(familiar.id, false, c, 0, 0));
            }
        }
    }

    public FamiliarState GetFamiliar(string id)
    {
        // Returns null for an unknown id, or the first match if ids repeat.
        return states.FirstOrDefault(s => s.id == id);
    }

    public bool IsFamiliarUnlocked(string id)
    {
        var familiar = GetFamiliar(id);
        return familiar != null && familiar.unlocked;
    }

    public void UnlockFamiliar(string id)
    {
        // Goes through the static Instance rather than this object.
        FamiliarState familiar = Instance.GetFamiliar(id);
        if (familiar != null)
        {
            familiar.Unlock();
        }
    }

    /// <summary>
    /// Overwrites level and XP without checks; FamiliarOwner.RpcUpdateXp calls it on the owning
    /// client.
    /// </summary>
    public void UpdateFamiliar(string id, int currentLevel, int currentXp)
    {
        FamiliarState familiar = GetFamiliar(id);
        if (familiar != null)
        {
            familiar.level = currentLevel;
            familiar.currentXp = currentXp;
        }
    }
}
}
