/*
 * Gives child objects shared anchor points and animation names, and keeps a lookup of child
 * talents. In Awake, each direct child with an IProcDependency gets a new dictionary of the five
 * anchor transforms and a dictionary mapping AnimationType A–G to the inspector's animation name
 * strings. CollectTalents gathers the Talent components of direct children and registers each one
 * under its GameObject name. CurrentTalent then looks up ProcManager.Instance.trinket in those
 * names. AnimationData pairs an AnimationType with a name string, which defaults to "Skill6".
 */
using System.Collections.Generic;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using UnityEngine;
using UnityEngine.Rendering.VirtualTexturing;

namespace Dravirel.ProcSystem
{
    [System.Serializable]
    public class AnimationData
    {
        public AnimationType type;
        public string data = "Skill6";
    }

    public class ProcContainer : MonoBehaviour
    {
        /// <summary>
        /// Keyed by GameObject name and filled only by CollectTalents. A second call throws from
        /// Dictionary.Add, because the names are already present.
        /// </summary>
        private Dictionary<string, Talent> _talents = new Dictionary<string, Talent>();

        [Header("Universals")]
        public Transform front;   
        public Transform back;  
        public Transform up;      
        public Transform down;
        public Transform middle;

        [Header("Animations")]
        public string AnimationA;
        public string AnimationB;
        public string AnimationC;
        public string AnimationD;
        public string AnimationE;
        public string AnimationF;
        public string AnimationG;

        /// <summary>
        /// Returns null when there is no ProcManager instance or no collected talent is named after
        /// the current trinket. The empty setter ignores any value.
        /// </summary>
        public Talent CurrentTalent
        {
            get
            {
                if(ProcManager.Instance != null)
                {
                    if(_talents.ContainsKey(ProcManager.Instance.trinket))
                    {
                        return _talents[ProcManager.Instance.trinket];
                    }
                }

                return null;
            }

            private set
            {
            }
        }

        private void Awake() 
        {

            InjectProps();        
        }

        public List<Talent> CollectTalents()
        {
            List<Talent> items = new List<Talent>();

            // Only direct children are scanned; talents on grandchildren are not found.
            for(int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);

                if(child != null)
                {
                    Talent talent = child.GetComponent<Talent>();

                    if(talent != null)
                    {
                        items.Add(talent);
                        _talents.Add(talent.name, talent);
                    }
                }
            }

            return items;
        }

        private void InjectProps()
        {
            for(int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if(child != null)
                {
                    IProcDependency dependency = child.GetComponent<IProcDependency>();

                    if(dependency != null)
                    {
                        // GetInjection builds a new dictionary for each dependency, but they all
                        // hold the same transform references, so moving an anchor affects every
                        // dependency.
                        dependency.Points = GetInjection();

                        // The name strings are copied at Awake time, so changing AnimationA–G
                        // later does not reach dependencies that were already injected.
                        dependency.Animations = new Dictionary<AnimationType, string>();
                        dependency.Animations.Add(AnimationType.AnimationA, AnimationA);
                        dependency.Animations.Add(AnimationType.AnimationB, AnimationB);
                        dependency.Animations.Add(AnimationType.AnimationC, AnimationC);
                        dependency.Animations.Add(AnimationType.AnimationD, AnimationD);
                        dependency.Animations.Add(AnimationType.AnimationE, AnimationE);
                        dependency.Animations.Add(AnimationType.AnimationF, AnimationF);
                        dependency.Animations.Add(AnimationType.AnimationG, AnimationG);
                    }
                }
            }
        }

        private Dictionary<ProcUniversals, Transform> GetInjection()
        {
            Dictionary<ProcUniversals, Transform> dictionary = new Dictionary<ProcUniversals, Transform>();
            // Anchors left unassigned in the inspector are stored as null entries, not left out.
            dictionary.Add(ProcUniversals.Up, up);
            dictionary.Add(ProcUniversals.Down, down);
            dictionary.Add(ProcUniversals.Front, front);
            dictionary.Add(ProcUniversals.Back, back);
            dictionary.Add(ProcUniversals.Middle, middle);
            return dictionary;
        }
    }
}
