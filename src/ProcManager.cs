/*
 * Tracks a proc load clamped to 0–100 that grows by amount on each ProcTrigger message and drains
 * after a quiet delay. Each frame it records the equipped trinket's ID. CanCast allows only that
 * ID once the load is above 99, Consume empties the load and stops the drain, and Restore fills
 * it.
 */
using com.ootii.Messages;
using Dravirel.Inventory;
using Dravirel.RPG.Talents;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProcManager : MonoBehaviour {

    public static ProcManager Instance;

    public float procLoad = 0;

	public float chanceToGenerateProc = 100f;
    public float amount = 10f;
    public float decreaseFactor = 0.1f;
    public float timeAfterLeftBattle = 10f;

    public string trinket;

    public Talent CurrentProc
    {
        get
        {
            if (TalentManager.Instance != null)
                return TalentManager.Instance.CurrentProc;
            else
                return null;
        }
    }

    public bool Authorized(string id)
    {
        return id == trinket;
    }

    public bool CanCast(string id)
    {
        return Authorized(id) && procLoad > 99;
    }

    public void Consume()
    {
        procLoad = 0;
        StopCoroutine("_ProcRoutine");
    }

    public void Restore()
    {
        procLoad = 100;
    }

    private void Start()
    {
        Instance = this;

        MessageDispatcher.AddListener("ProcTrigger", OnProcTrigger);
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("ProcTrigger", OnProcTrigger);
    }

    private void Update()
    {
        if(!PlayerInventory.Instance.trinket.IsEmpty)
        {
            trinket = PlayerInventory.Instance.trinket.instance.item.ID;
        }
        else
        {
            trinket = "";
        }
    }

    private void OnProcTrigger(IMessage msg)
	{
		procLoad += amount;

        procLoad = Mathf.Clamp(procLoad, 0, 100);

        // The coroutine is started and stopped by name so this string form of StopCoroutine can
        // find it. Each trigger restarts it, which resets the wait before draining.
        StopCoroutine("_ProcRoutine");
        StartCoroutine("_ProcRoutine");
    }

    private IEnumerator _ProcRoutine()
    {
        yield return new WaitForSeconds(timeAfterLeftBattle);

        // With the defaults, a full load of 100 loses 0.1 every 0.1 s, so it takes about 100 s to
        // empty.
        while(procLoad > 0)
        {
            procLoad -= decreaseFactor;

            procLoad = Mathf.Clamp(procLoad, 0, 100);

            yield return new WaitForSeconds(0.1f);
        }
    }

}
