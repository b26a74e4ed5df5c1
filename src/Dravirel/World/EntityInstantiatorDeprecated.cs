/*
 * Places a prefab at the world point that matches a child's local position within the parent, with
 * no rotation, parented to that parent. The longer overload also stamps chunk identity data onto
 * the new object's ChunkEntityIdentifier.
 */
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.World
{
    public class EntityInstantiatorDeprecated : MonoBehaviour
    {
        public GameObject InstantiateEntity(Transform parent, Transform child, GameObject prefab)
        {
            // child.localPosition is read as a point in the parent's space and turned into world
            // space by TransformPoint.
            return Instantiate(prefab, parent.TransformPoint(child.localPosition), Quaternion.identity, parent);
        }
        
        public GameObject InstantiateEntity(Transform parent, Transform child, GameObject prefab, int quadrantID, int chunkIndex, int childIndex, bool isDynamic, ChunkEntityType type)
        {
            GameObject entityGameObject;
            entityGameObject = Instantiate(prefab, parent.TransformPoint(child.localPosition), Quaternion.identity, parent);
            ChunkEntityIdentifier entityIdentifier = entityGameObject.GetComponent<ChunkEntityIdentifier>();

            // Adds the component when the prefab lacks one, so the fields below can always be
            // written.
            if (entityIdentifier == null)
            {
                entityIdentifier = entityGameObject.AddComponent<ChunkEntityIdentifier>();
            }

            entityIdentifier.quadrantID = quadrantID;
            entityIdentifier.chunkIndex = chunkIndex;
            entityIdentifier.childIndex = childIndex;
            entityIdentifier.isDynamic = isDynamic;
            entityIdentifier.type = type;

            return entityGameObject;
        }
    }
}
