/*
 * On the server only, destroys its networked object timeToExpire seconds (60 by default) after
 * Start.
 */
using System.Collections;
using Mirror;
using UnityEngine;

namespace Dravirel.Utils
{
    public class SummonExpirer : NetworkBehaviour
    {
        public float timeToExpire = 60f;

        public void Start()
        {
            if(!isServer) return;
            StartCoroutine(nameof(ExpireRoutine));
        }

        public IEnumerator ExpireRoutine()
        {
            // Real time is used, so changes to Time.timeScale neither stretch nor pause the
            // countdown.
            yield return new WaitForSecondsRealtime(timeToExpire);
            NetworkServer.Destroy(gameObject);
        }
    }
}
