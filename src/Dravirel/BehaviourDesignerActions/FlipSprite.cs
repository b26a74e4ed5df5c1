/*
 * Action that turns this tree's own transform to face the shared target and succeeds, failing only
 * when there is no target.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

using Dravirel;

namespace Dravirel.BehaviourDesignerActions
{
    using Action = BehaviorDesigner.Runtime.Tasks.Action;
	class FlipSprite : Action
	{
        public SharedBool facingLeft = true;
        public SharedTransform target;

        public override TaskStatus OnUpdate()
		{
			if (target.Value == null)
			{
                return TaskStatus.Failure;
			}

			this.FlipTo(target.Value.position);
            return TaskStatus.Success;
		}

        /// <summary>
        /// Here facingLeft true pairs with scale x -1 and false with 1. The scale changes only when
        /// the flag changes; otherwise the current scale is written back unchanged.
        /// </summary>
        public void FlipTo(Vector2 pos)
		{
			Vector3 newScale = transform.localScale;

			if (transform.position.x > pos.x)
			{
				if (facingLeft.Value)
				{
					newScale.x = 1;
					facingLeft.Value = false;
				}
			}
			else if (!facingLeft.Value)
			{
				newScale.x = -1;
				facingLeft.Value = true;
			}


			transform.localScale = newScale;
		}
	}
}
