/*
 * Lets a client toggle the hero's wings on every player's copy: the public method sends a Photon
 * RPC to all targets, and each receiver sets the wings object active or inactive.
 */
using Photon.Pun;
using UnityEngine;


public class HeroControllerNetworkManager : MonoBehaviourPun
{
    public HeroControllerManager heroController;
    private void Start()
    {
        heroController = GetComponent<HeroControllerManager>();
    }
    public void RPCInstantiateHeroWings(bool isActive)
    {
        PhotonView.Get(this).RPC("InstantiateHeroWings", RpcTarget.All, isActive);
    }

    [PunRPC]
    void InstantiateHeroWings(bool isActive)
    {
        heroController.wings.SetActive(isActive);
        Debug.Log("Não me tire de sério vice?");
    }
}
