/*
 * While the Proc on this object can proc, shows the proc UI, drains the timer image over
 * expireTime seconds and plays the FX once per activation. Otherwise it hides the UI and refills
 * the timer. It also shows the left or right marker depending on whether the object's x scale is
 * negative.
 */
using Dravirel.Combat.Hero;
using Dravirel.DefinitiveCombat.FX;
using UnityEngine;
using UnityEngine.UI;

public class ProcIndicator : MonoBehaviour
{
      public GameObject procUI;
      public GameObject left;
      public GameObject right;

      public Image timer;
      public FXAggregator fXAggregator;

      Proc proc;

      bool fx = true;

      void Start()
      {
            proc = GetComponent<Proc>();
      }

      void Update()
      {
            if(proc.canProc)
            {
                  procUI.SetActive(true);
                  // Example: with expireTime 2, the fill drops by 0.5 per second and reaches empty
                  // after 2 seconds.
                  timer.fillAmount -= Time.deltaTime / proc.expireTime;

                  if(fx)
                  {
                        fXAggregator.PlayFXs(true);
                        fx = false;
                  }
            }

            else
            {
                  procUI.SetActive(false);
                  timer.fillAmount = 1;
                  // Re-arms the FX so the next activation plays it again.
                  fx = true;
            }

            if(transform.localScale.x < 0)
            {
                  left.SetActive(true);
                  right.SetActive(false);
            }

            else
            {
                  right.SetActive(true);
                  left.SetActive(false);
            }
      }
}
