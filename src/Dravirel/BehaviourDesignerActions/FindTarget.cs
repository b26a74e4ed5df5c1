/*
 * Physics query action that looks for colliders inside a circle around the origin object. It
 * writes the first active one's GameObject and Transform into shared variables. While a target is
 * found it returns Running, so the task keeps refreshing the choice every tick. It returns Failure
 * when the query finds nothing usable.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;
using QFSW.QC;

namespace Dravirel.BehaviourDesignerActions
{
    using Action = BehaviorDesigner.Runtime.Tasks.Action;
    [TaskCategory("Unity/Physics2D")]
    [TaskDescription("Find an object within a layer mask")]
    public class FindTarget : Action
    {
        public SharedGameObject originGameObject;
        public SharedFloat radius;
        public SharedLayerMask layerMask;
        public SharedGameObject storeTargetObject;
        public SharedTransform storeTargetTransform;

        /// <summary>
        /// Each OnUpdate overwrites this with the query result, so its initial size does not limit
        /// how many hits are seen.
        /// </summary>
        private Collider2D[] targetArray = new Collider2D[12];

        public override TaskStatus OnUpdate()
        {
            Debug.Log("RODA TODO FRAME!");
            targetArray = new Collider2D[12];
            // OverlapCircleAll returns a new array with one entry per collider hit, so an empty
            // area gives length 0 and the task fails.
            targetArray = Physics2D.OverlapCircleAll(originGameObject.Value.transform.position, radius.Value, (int)layerMask.Value);
            
            if(targetArray.Length != 0)
            {
                if(targetArray[0] != null)
                {
                    var m_storeTargetObject = targetArray[0].transform.gameObject;
                    
                    // When the first hit is inactive, the hits are filtered to non-null active
                    // entries and the first one left becomes the target. If none remain, the task
                    // fails.
                    if(m_storeTargetObject.activeSelf == false)
                    {
                        if(targetArray[1] != null)
                        {
                            List<Collider2D> tList = targetArray.ToList();
                            tList.RemoveAll(t => t == null);
                            tList.RemoveAll(t => t.gameObject.activeSelf == false);

                            if (tList.Count > 0)
                            {
                                m_storeTargetObject = tList[0].transform.gameObject;
                                storeTargetObject.Value = m_storeTargetObject;
                                storeTargetTransform.Value = m_storeTargetObject.transform;

                                return TaskStatus.Running;
                            }
                            else
                            {
                                return TaskStatus.Failure;
                            }
                        }
                        else
                        {
                            return TaskStatus.Failure;
                        }
                    }
                    else
                    {
                        // An active first hit is stored directly without looking at the other
                        // hits, so the choice follows the order the query returns.
                        storeTargetObject.Value = m_storeTargetObject;
                        storeTargetTransform.Value = m_storeTargetObject.transform;

                        return TaskStatus.Running;
                    }
                }
                else
                {
                    return TaskStatus.Failure;
                }
                
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
        public override void OnReset()
        {
		    
        }
    }
}
