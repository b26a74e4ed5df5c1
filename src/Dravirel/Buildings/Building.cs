/*
 * Keeps a placed building's settings and shown state, and builds its identifier from the world id
 * and index set by UpdateMetadata plus its token. For towers, HandleProjectile aims at the first
 * live object in the container's vision list and fires through the container. A PXTimer cooldown
 * then blocks further shots until shootRate has passed.
 */
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using Dravirel.Economy;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.Buildings
{
    public class Building : MonoBehaviour
    {
        /// <summary>
        /// GetComponent runs on every read, so the result follows whatever BoxCollider2D the
        /// GameObject holds at that moment.
        /// </summary>
        public BoxCollider2D Collider { get => GetComponent<BoxCollider2D>(); }
        public string token;

        public float maxHp;
        /// <summary>
        /// Stays in step with the GameObject's active state only when visibility is changed through
        /// SetVisible.
        /// </summary>
        public bool active = false;

        private string _worldId;
        private int _index;


        [Header("Tower")]
        public bool isTower = false;
        public Transform shootPoint;
        public GameObject bullet;
        public Vector2 bulletSpeed = new Vector2(600, 500);
        public float shootRate = 2.0f;
        public float radius = 30f;
        public MMFeedbacks shootFeedback;
        /// <summary>
        /// While this timer is Waiting, HandleProjectile returns at once, so a tower fires at most
        /// once per shootRate interval.
        /// </summary>
        private PXTimer _shootCooldown = new PXTimer();


        public BuildingContainer container;

        [Header("Loot on destruction")]
        public List<LootSet> destructionLoot;

        public virtual void SetVisible(bool status)
        {
            active = status;
            gameObject.SetActive(active);
        }

        public void UpdateMetadata(string worldId, int index)
        {
            _worldId = worldId;
            _index = index;
        }

        public virtual void SaveMisc()
        {

        }

        public void ShowShootFeedback()
        {
            if (shootFeedback != null)
            {
                shootFeedback.PlayFeedbacks(true);
            }
        }

        /// <summary>
        /// Fires at most one bullet per call. Null entries, which are objects destroyed since
        /// detection, are skipped, and the loop returns after the first shot.
        /// </summary>
        public virtual void HandleProjectile(BuildingContainer container)
        {
            if (_shootCooldown.Waiting)
            {
                return;
            }

            foreach (GameObject obj in container._vision.DetectedObjects)
            {
                if (obj != null)
                {
                    container.ShootBullet(shootPoint.position.To2D(), obj.transform.position.To2D(), bulletSpeed);
                    // Clearing before starting restarts the cooldown in full rather than
                    // continuing a leftover one.
                    _shootCooldown.ClearTimer();
                    _shootCooldown.StartTimer(shootRate);
                    return;
                }
            }
        }

        /// <summary>
        /// UpdateMetadata must run first, or the world id is null and the index 0; worldId "w1",
        /// index 3 and token "tower" give "_w1_3_tower".
        /// </summary>
        public string BuildUURI()
        {
            return string.Format("_{0}_{1}_{2}", _worldId, _index, token);
        }
    }

    /// <summary>
    /// Serializable snapshot pairing a building's token and index with its current hit points.
    /// </summary>
    [System.Serializable]
    public class BuildingContainerState
    {
        public string token;
        public int index;
        public float currentHp;
    }
}
