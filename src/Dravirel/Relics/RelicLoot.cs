/*
 * Collectible relic in the world: Pick flags it so it is not collected twice, hides its sprite,
 * plays the pickup feedback and destroys the object five seconds later.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Dravirel.Relics
{
    public class RelicLoot : MonoBehaviour
    {
        public Sprite icon;
        public bool picked = false;
        private SpriteRenderer _renderer;

        public RelicType type;

        public MMFeedbacks pickFeedback;

        void Start()
        {
            picked = false;
            _renderer = GetComponent<SpriteRenderer>();
        }

        public void Pick()
        {
            picked = true;
            _renderer.enabled = false;
            pickFeedback.PlayFeedbacks();
            Destroy(gameObject, 5f);
        }
    }
}
