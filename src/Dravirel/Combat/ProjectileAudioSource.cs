/*
 * Spawns a copy of audioSourcePrefab at this object's position and plays its AudioSource, which
 * the prefab must have.
 */
using UnityEngine;

namespace Dravirel.Combat
{
    public class ProjectileAudioSource : MonoBehaviour
    {
        public GameObject audioSourcePrefab;

        public void Instantiate()
        {
            GameObject audioInstance = Instantiate(audioSourcePrefab, gameObject.transform.position, Quaternion.identity);
            audioInstance.GetComponent<AudioSource>().Play();
        }
    }
}
