using System.Collections.Generic;
using Dravirel.Scriptable;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// A pool of mapped entities for one scriptable dynamic entity, sized by maxActive.
    /// </summary>
    public class DynamicChunkEntityQueue : IChunkEntityQueue
    {
        public Scriptable.DynamicChunkEntity Entity { get; set; }
        private IScriptableChunkEntityMapper _dynamicEntityMapper;

        private Queue<DynamicChunkEntity> _queue = new Queue<DynamicChunkEntity>();

        public DynamicChunkEntityQueue(Scriptable.DynamicChunkEntity scriptable)
        {
            _dynamicEntityMapper = new DynamicChunkEntityMapper();
            this.Entity = scriptable;

            GenerateQueue();
        }

        /// <summary>
        /// Generates the queues inside the dynamic entity queue, originally based on the set max active. 
        /// </summary>
        private void GenerateQueue()
        {
            for(int i = 0; i < Entity.maxActive; i++)
            {
                // The loop index is passed as the variation, so the pooled copies carry variations
                // 0 to maxActive-1.
                DynamicChunkEntity dynEntity = (DynamicChunkEntity)_dynamicEntityMapper.Map(Entity, i);
                // Each copy knows its queue so that ReturnToEntityQueue can put it back here.
                dynEntity.entityQueue = this;
                _queue.Enqueue(dynEntity);
            }
        }

        /// <summary>
        /// Enqueues a dynamic entity.
        /// </summary>
        /// <param name="dynamicEntity">The dynamic entity to be enqueued.</param>
        public void Enqueue(DynamicChunkEntity dynamicEntity)
        {
            _queue.Enqueue(dynamicEntity);
        }

        /// <summary>
        /// Dequeues the first entity of the queue if there is one.
        /// </summary>
        /// <returns>The first dynamic entity.</returns>
        public DynamicChunkEntity Dequeue()
        {
            if (_queue.Count > 0)
            {
                return _queue.Dequeue();
            } else
            {
                return null;
            }
            
        }

        /// <summary>
        /// The entity at that position of the queue, counted from its head, or null when there is
        /// none.
        /// </summary>
        public DynamicChunkEntity GetEntityByIndex(int id)
        {
            int i = 0;
            foreach (DynamicChunkEntity entity in _queue)
            {
                if (i++ == id) return entity;
            }
            return null;
        }
    }
}
