/*
 * Floating prompt that follows a target transform at a fixed offset while it is shown, and is
 * deactivated by Hide.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
namespace Dravirel.ReactiveGathering
{
    public class GatherBallon : MonoBehaviour
    {
        public Vector3 offset;
        public Transform point;
        public bool showing;
        public void Show(Transform trans)
        {
            showing = true;
            point = trans;
            this.transform.position = trans.position + offset;
            this.gameObject.SetActive(true);
            // Each Show call adds a LateUpdate subscription that moves the balloon to point plus
            // offset every frame, after that frame's movement has run.
            this.LateUpdateAsObservable()
                .Subscribe(_ => {
                    this.transform.position = point.position + offset;
                });
        }

        public void Hide()
        {
            showing = false;
            point = null;
            this.gameObject.SetActive(false);
        }
    }
}
