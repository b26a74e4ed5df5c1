/*
 * On the server only, it moves the object to the object tagged PortalTag after delayToStartMoving,
 * using a tween whose duration scales with distance, and network-destroys the object once its
 * EnemyHealth reports death or zero health.
 */
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG.Enemies;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class VE_PortalFollower : NetworkBehaviour
{
    public string PortalTag;
    public GameObject portal;
    public float timeToGetThere = 4f;
    public float delayToStartMoving;
    public string spawnFeedback;
    public float roomWidth = 15;
    PXFeedbackPlayer _feedbackPlayer;
    EnemyHealth _health;
    void Start()
    {
        if(isServer)
        {
            _health = GetComponent<EnemyHealth>();
            portal = GameObject.FindWithTag(PortalTag);
            _feedbackPlayer = GetComponent<PXFeedbackPlayer>();
            var dist = Vector2.Distance(portal.transform.position, transform.position);
            // Travel time is proportional to distance: with a distance of 7.5, a roomWidth of 15
            // and a timeToGetThere of 4, the result is 2 seconds.
            var ttgt = (dist / roomWidth) * timeToGetThere;
            StartCoroutine(Movement(ttgt, portal.transform.position));
            _feedbackPlayer.PlayFeedback(spawnFeedback);
        }
    }

    IEnumerator Movement(float time, Vector2 position)
    {
        yield return new WaitForSeconds(delayToStartMoving);
        transform.DOMove(position, time);
    }

    private void Update()
    {
        if (!isServer) return;
        // The object is destroyed on either condition.
        if(_health._current <= 0 || _health.isDead)
        {
            NetworkServer.Destroy(gameObject);
        }
    }
}
