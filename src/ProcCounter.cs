/*
 * Shows the player's proc count using three indicator objects: counts 1, 2 and 3 turn on only
 * proc1, proc2 or proc3 respectively, and 0 hides all three. It finds the Proc component on the
 * player lazily. The display is redrawn only when the count differs from the last value stored in
 * buffer.
 */
using UnityEngine;

using Dravirel.Singletons;
using Dravirel.Combat.Hero;

public class ProcCounter : MonoBehaviour
{
        public GameObject proc1, proc2, proc3;

        Proc proc;

        int buffer = 0;

        // Update is called once per frame
        void Update()
        {
                if(PlayerManager.instance == null)
                  return;

                // The component is cached after the first lookup.
                if(proc == null)
                  proc = PlayerManager.instance.GetComponent<Proc>();

                // Unchanged counts skip the redraw.
                if(buffer == proc.count)
                  return;

                // A count outside 0 to 3 matches no case, so the objects keep their current states
                // while buffer still takes the new count.
                switch(proc.count)
                {
                          case 0:
                                  proc1.SetActive(false);
                                  proc2.SetActive(false);
                                  proc3.SetActive(false);
                                  break;
                          case 1:
                                  proc1.SetActive(true);
                                  proc2.SetActive(false);
                                  proc3.SetActive(false);
                                  break;
                          case 2:
                                  proc1.SetActive(false);
                                  proc2.SetActive(true);
                                  proc3.SetActive(false);
                                  break;
                          case 3:
                                  proc1.SetActive(false);
                                  proc2.SetActive(false);
                                  proc3.SetActive(true);
                                  break;
                }

                buffer = proc.count;
        }
}
