/*
 * Gives this object's SpriteRenderer a random sorting order from 0 to 9998 at Start, so
 * overlapping sprites draw in arbitrary order and may tie.
 */
using UnityEngine;

namespace TordeVel.GameObjectHandlers
{
    public class LayerSorter : MonoBehaviour
    {

        private SpriteRenderer _sprite;

        void Start()
        {
            _sprite = GetComponent<SpriteRenderer>();
            _sprite.sortingOrder = Random.Range(0, 9999);
        }


    }
}
