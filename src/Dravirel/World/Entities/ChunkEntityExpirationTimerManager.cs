using System.Collections;
using System.Collections.Generic;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// Runs expiration routines on this component, so they keep running after the entity's own
    /// object is deactivated.
    /// </summary>
    public class ChunkEntityExpirationTimerManager : MonoBehaviour
    {
        /// <summary>
        /// Starts a chunk entity expiration timer routine. 
        /// </summary>
        /// <param name="routine">The routine which will be started.</param>
        public void ScheduleTimeTask(IEnumerator routine)
        {
            StartCoroutine(routine);
        }
    }
}
