/*
 * Server-authoritative health for a building, implementing IHealth with no shell support. Only the
 * server changes the synced currentHp and maxHp. It then calls a ClientRpc so clients raise the
 * IHealth events from the synced values, and RpcRemoveHP also plays a hit feedback. Init must run
 * on the server to set up the bar, and it also schedules SendRpc and the debug coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using MoreMountains.Feedbacks;
using Dravirel.Buildings;
using Dravirel.RPG;
using UnityEngine;

public class BuildingHealth : NetworkBehaviour, IHealth
{
    [SyncVar] public float currentHp;
    public float NetworkcurrentHp { get => currentHp; set => currentHp = value; } // Mirror weaver property (no hook)
    [SyncVar] public float maxHp;

    /// <summary>
    /// Percentage on a 0 to 100 scale, so 50 of 200 HP gives 25.
    /// </summary>
    public float Normalized => currentHp / maxHp * 100;

    public MMFeedbacks damageFeedback;
    public MMFeedbacks crystalFeedback;
    public BuildingContainer _container;

    void Start()
    {
        _container = GetComponent<BuildingContainer>();
    }

    public void Init(float newMaxHp)
    {
        if (!isServer) return;

        maxHp = newMaxHp;
        // AddHP is used here for its RpcAddHP call. The next line overwrites the sum, so HP starts
        // at maxHp whatever it was before.
        AddHP(maxHp);
        currentHp = maxHp;

        if (maxHp > 1) ResetBar();

        // Runs one second later on this same instance and raises the events locally, not through
        // an RPC.
        Invoke("SendRpc", 1f);
        StartCoroutine(DebugHPBarOnClient());
    }

    /// <summary>
    /// Runs after two seconds and dips the shown HP by 2 five times, restoring it 0.8s after each dip.
    /// The synced HP is not changed. This raises the events on the side that runs it.
    /// </summary>
    IEnumerator DebugHPBarOnClient()
    {
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < 5; i++)
        {
            float shownHp = currentHp - 2f;
            OnHPChange?.Invoke(shownHp / maxHp * 100, shownHp, maxHp, 0f);
            OnAddHP?.Invoke(shownHp / maxHp * 100, shownHp, maxHp, 0f);
            yield return new WaitForSeconds(.8f);
            OnHPChange?.Invoke(Normalized, currentHp, maxHp, 0f);
            OnAddHP?.Invoke(Normalized, currentHp, maxHp, 0f);
        }
    }

    public void Update()
    {
        if (!isServer) return;

        // Clamping happens only here, once per server frame. AddHP or RemoveHP can leave currentHp
        // outside 0..maxHp until the next Update, so 90 + 30 with a max of 100 reads 120 briefly.
        currentHp = Mathf.Clamp(currentHp, 0, maxHp);
    }

    public void AddHP(float value)
    {
        if (!isServer) return;

        currentHp = currentHp + value;
        RpcAddHP();
    }


    public void RemoveHP(float value, DamageType type, bool isCritical)
    {
        if (!isServer) return;

        currentHp = currentHp - value;
        RpcRemoveHP();
    }

    public void AddSH(float value)
    {
    }

    public void RemoveAllSH()
    {
    }

    public float GetShell()
    {
        return 0f;
    }

    public void SendRpc()
    {
        OnHPChange?.Invoke(Normalized, currentHp, maxHp, 0f);
        OnAddHP?.Invoke(Normalized, currentHp, maxHp, 0f);
    }

    [ClientRpc]
    public void RpcAddHP()
    {
        OnHPChange?.Invoke(Normalized, currentHp, maxHp, 0f);
        OnAddHP?.Invoke(Normalized, currentHp, maxHp, 0f);
    }

    private void ResetBar()
    {
        // Passes 1 as the normalized value, unlike the 0 to 100 scale of Normalized.
        OnHPChange?.Invoke(1f, currentHp, maxHp, 0f);
    }
    
    #region Events

    public event IHealthSimpleEventHandler OnDamage;
    public event IHealthEventHandler OnDeath;
    public event IHealthEventHandler OnAddHP;
    public event IHealthEventHandler OnRemoveHP;
    public event IHealthEventHandler OnHPChange;

    #endregion

    [ClientRpc]
    public void RpcRemoveHP()
    {
        OnHPChange?.Invoke(Normalized, currentHp, maxHp, 0f);
        OnRemoveHP?.Invoke(Normalized, currentHp, maxHp, 0f);
        
        if (_container != null)
        {
            if (_container.isCrystal) crystalFeedback?.PlayFeedbacks(true);
            else damageFeedback?.PlayFeedbacks(true);
        }

        OnDamage?.Invoke();
    }
}
