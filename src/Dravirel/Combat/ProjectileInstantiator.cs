/*
 * Creates a projectile from a prefab at a position with no rotation, and mirrors it on the x axis
 * when inverted is set.
 */
using UnityEngine;

namespace Dravirel.Combat
{
    public class ProjectileInstantiator : MonoBehaviour
    {
        public GameObject Instantiate(GameObject prefab, Vector3 position, float damage, bool inverted)
        {
            GameObject go = GameObject.Instantiate(prefab, position, Quaternion.identity);

            if (inverted)
            {
                Vector3 inversor = go.transform.localScale;
                inversor.x *= -1;
                go.transform.localScale = inversor;

                // Direct children are flipped too: a child at local x scale 1 becomes -1, while
                // deeper children keep their scale.
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    Transform tr = go.transform.GetChild(i);
                    Vector3 inv = tr.localScale;
                    inv.x *= -1;
                    tr.localScale = inv;
                }
            }

            return go;
        }
    }
}
