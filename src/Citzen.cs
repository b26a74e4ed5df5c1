/*
 * A networked citizen that players can free. The server deletes it after 500 seconds, or once it
 * rises more than 200 units above its spawn height. Any client can call CmdRecover, which takes
 * effect only once on the server: it sets the synced recovered flag, schedules deletion after
 * destructionTime and has every client run RpcRecover. RpcRecover counts the village stat, throws
 * loot, plays feedback and fades the sprite. Each frame the server copies recovered into the
 * animator's Free parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.Economy;
using DG.Tweening;
using Dravirel.RPG;

public class Citzen : NetworkBehaviour
{
    [SyncVar]public bool recovered;

    public List<LootSet> loot = new List<LootSet>();

    public float fadeTime = 2;
    public float destructionTime = 3;

    private float startY;

    private Animator _animator;

    public MMFeedbacks freedFeedback;

    private SpriteRenderer _renderer;

    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
        _renderer = GetComponent<SpriteRenderer>();

        if(isServer)
        {
            startY = transform.position.y;
            Invoke(nameof(Delete), 500);
        }
    }

    private void Delete()
    {
        NetworkServer.Destroy(gameObject);
    }

    [Command(requiresAuthority = false)]
    public void CmdRecover()
    {
        // Repeated calls return here, so loot is thrown and deletion scheduled only once.
        if(recovered)
        {
            return;
        }

        Invoke(nameof(Delete), destructionTime);

        recovered = true;
        RpcRecover();
    }

    [ClientRpc]
    public void RpcRecover()
    {
        // A failure in the stat update is logged and does not stop the loot, feedback and fade
        // below.
        try
        {
            if(SteamManager.Initialized && NoyahSave.Instance != null)
            {
                NoyahSave.Instance.achievementStats.village++;
				NoyahAchievements.Instance.IncrementProgressStat("village");
            }
        }
        catch(System.Exception ErrorMsg)
        {
            Debug.LogError(ErrorMsg);
        }

        // This runs inside the ClientRpc, so it is called on every client that receives it.
        ThrowLoot();

        if(freedFeedback != null)
            freedFeedback.PlayFeedbacks();

        _renderer.DOFade(0, fadeTime);
    }


    // Update is called once per frame
    void Update()
    {
        if(isServer)
        {
            if(_animator != null) 
                _animator.SetBool("Free", recovered);

            // startY is set only on the server, which is why this check runs only there.
            if(transform.position.y > startY + 200)
            {
                Delete();
            }
        }
    }

    private void ThrowLoot()
    {
        GodSpawner.Instance.ThrowLootSimple(loot, transform.position);
    }
}
