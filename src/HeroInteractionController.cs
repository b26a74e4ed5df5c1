/*
 * Handles gathering for the locally owned hero. Trigger callbacks track whether a collider with
 * both the gathering layer and tag is in reach, and they remember its GatheringResource. Update
 * reads the interaction key and copies isGathering into the animator's CraftHit flag. A press
 * while in reach, not crouched or dashing, and not mid-gather starts a coroutine that hits the
 * resource once, then blocks further gathering for gatheringAnimationTime seconds.
 */
using System.Collections;
using DG.Tweening;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Rendering;

public class HeroInteractionController : MonoBehaviour
{
    private Animator animator;

    private HeroControllerManager hero;

    [Header("Gathering")]
    public LayerMask gatheringLayer;
    public string gatheringTag = "Gathering";
    private KeyCode interactionKeyKeyboard = KeyCode.E;
    private KeyCode interactionKeyJoystick = KeyCode.Joystick1Button4;
    private bool canGather = false;
    private bool canGatherAgain = true;
    public bool isGathering = false;
    public float gatheringAnimationTime = 0.12f;
    public float AxePickaxeDamage = 20f;

    public GatheringResource gatheringResource;

    private PhotonView photonView;
    void Start()
    {
        photonView = PhotonView.Get(this);
        animator = GetComponent<Animator>();
        hero = GetComponent<HeroControllerManager>();
    }

    void Update()
    {
        if(!photonView.IsMine)
        {
            return;
        }
        InputManager();
        AnimatorManager();
    }

    void InputManager()
    {
        if(!photonView.IsMine)
        {
            return;
        }
        // All conditions must hold, so a press during the lockout window is dropped rather than
        // queued.
        if(Input.GetKeyDown(interactionKeyKeyboard) && canGather && canGatherAgain && !hero.isCrouched && !hero.isDashing)
        {
            StartCoroutine("GatheringRoutine");
        }
    }

    void AnimatorManager()
    {
        if(!photonView.IsMine)
        {
            return;
        }
        animator.SetBool("CraftHit", isGathering);
    }

    IEnumerator GatheringRoutine() // Responsável por ativar a animação de ataque do gathering somente após um tempo de espera
    {
        isGathering = true;
        canGatherAgain = false;
        // Damage is applied once at the start of the swing, before the wait, to the resource the
        // trigger callbacks last stored.
        gatheringResource.Hit(AxePickaxeDamage, transform);
        // With the default 0.12 seconds, CraftHit stays true and new presses are ignored for that
        // long.
        yield return new WaitForSeconds( gatheringAnimationTime );
        canGatherAgain = true;
        isGathering = false;
        StopCoroutine("GatheringRoutine");
    }
    private void OnTriggerEnter2D(Collider2D collision) // Responsible for dealing with gathering.
    {
        if(isInLayerMask(collision.gameObject.layer, gatheringLayer) && collision.gameObject.CompareTag(gatheringTag)) //Checagem se o personagem pode recolher o item
        {
            canGather = true;
            gatheringResource = collision.gameObject.GetComponent<GatheringResource>();
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Restores reach when the hero is still inside a resource after canGather was cleared, for
        // example by leaving an overlapping one, so re-entering is not needed.
        if(isInLayerMask(collision.gameObject.layer, gatheringLayer) && collision.gameObject.CompareTag(gatheringTag) && canGather == false) //Garantia que o personagem consegue coletar o item
        {
            canGather = true;
            gatheringResource = collision.gameObject.GetComponent<GatheringResource>();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(isInLayerMask(collision.gameObject.layer, gatheringLayer) && collision.gameObject.CompareTag(gatheringTag)) //Checagem se o personagem NÃO pode recolher o item
        {
            canGather = false;
            gatheringResource = null;
        }
    }

    private bool isInLayerMask(int layer, LayerMask layerMask)
    {
        // OR-ing in the layer's bit leaves the mask unchanged only if that bit was already set;
        // for example, layer 8 with mask 256 gives 256, so the result is true.
        return layerMask == (layerMask | (1 << layer));
    }
}
