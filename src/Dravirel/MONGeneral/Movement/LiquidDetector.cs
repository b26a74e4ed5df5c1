/*
 * Turns 2D trigger contacts with colliders on the whatIsWater layers into enter and exit events
 * that carry the collider's tag. While the LiquidController singleton reports not being in water,
 * the stay callback raises the enter event again on every physics step. This repeats until the
 * controller reports being in water, so an enter that was missed gets retried.
 */
using UnityEngine;

namespace Dravirel.MONGeneral.Movement
{
    public class LiquidDetector : MonoBehaviour
    {
        public delegate void OnLiquidEvent(string tag);

        public LayerMask whatIsWater;

        public event OnLiquidEvent OnEnterLiquid;
        public event OnLiquidEvent OnLiquidExit;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (IsInLayerMask(other.gameObject,whatIsWater))
            {
                OnEnterLiquid?.Invoke(other.tag);
            }
        }
        
        public void OnTriggerStay2D(Collider2D other)
        {
            if (IsInLayerMask(other.gameObject,whatIsWater) && !LiquidController.Instance.inWater)
            {
                OnEnterLiquid?.Invoke(other.tag);
            }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            if (IsInLayerMask(other.gameObject,whatIsWater))
            {
                OnLiquidExit?.Invoke(other.tag);
            }
        }
        
        public bool IsInLayerMask(GameObject obj, LayerMask layerMask)
        {
            // Tests whether the object's layer bit is set in the mask. For example, layer 4 gives
            // bit 16, and a mask value of 16 returns true.
            return (layerMask.value & (1 << obj.layer)) > 0;
        }
    }
}
