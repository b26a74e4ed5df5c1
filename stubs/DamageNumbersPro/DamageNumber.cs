// Stand-in for DamageNumbersPro: a damage number prefab; Spawn makes a copy at a place holding the number, which goes away after its lifetime.
using UnityEngine;

namespace DamageNumbersPro
{
    public class DamageNumber : MonoBehaviour
    {
        public float number;
        public float lifetime = 2f;

        public DamageNumber Spawn(Vector3 newPosition, float newNumber)
        {
            var copy = Instantiate(this, newPosition, Quaternion.identity);
            copy.number = newNumber;
            copy.gameObject.SetActive(true);
            Destroy(copy.gameObject, copy.lifetime);
            return copy;
        }
    }
}
