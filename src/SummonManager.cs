using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Mirror;
using UnityEngine;

public class SummonManager : NetworkBehaviour
{
    [SyncVar] public string owner;
    public string Networkowner { get => owner; set => owner = value; } // Mirror weaver property (no hook)
    public HurtDamager mainHitbox;
    public GameObject healParticle;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Server only; the particle plays on every client even when no EnemyHealth is found.
    /// </summary>
    [Server]
    public void Heal(float amount)
    {
        RpcPlayParticle();
        var health = GetComponent<EnemyHealth>();
        if (health != null)
        {
            health.AddHP(amount);
        }
    }

    [ClientRpc]
    void RpcPlayParticle()
    {
        healParticle.SetActive(true);
        // Each heal schedules its own stop, so the particle goes off 2 seconds after any heal.
        Invoke("StopParticle",2f);
    }

    void StopParticle()
    {
        healParticle.SetActive(false);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
