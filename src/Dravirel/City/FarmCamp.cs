/*
 * Draws one farm plot. While active it shows whichever of its wheat, coffee and corn models
 * matches the seed's sprite type, and none while inactive. PlantStatus pushes state in through
 * UpdateCamp, which copies the seed's sprite type, sets activity and maps normalized progress to a
 * growth stage. Once the stage is Big the plot can be collected. Collecting plays feedback, resets
 * the stage, asks the owning PlantStatus to drop loot and empty itself, and deactivates the camp.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using DebuggingEssentials;
using Mirror;
using Dravirel.Item.Scriptable;

namespace Dravirel.City
{
    public class FarmCamp : MonoBehaviour
    {
        public string currentSeedID;
        public bool isActive;

        public PlantSprite spriteType;

        public FarmPlant Wheat;
        public FarmPlant Coffee;
        public FarmPlant Corn;
        /// <summary>
        /// Null whenever the camp is inactive; set by ChooseCurrentPlant.
        /// </summary>
        public FarmPlant currentPlant;
        public PlantStatus owner;
        
        public MMFeedbacks OnCollectFeedback;

        public bool CanCollect
        {
            get
            {
                if (currentPlant == null)
                {
                    return false;
                }
                
                return isActive && currentPlant.currentPhase == FarmPlantPhase.Big;
            }
        }


        // Start is called before the first frame update
        void Start()
        {
        }
    
        // Update is called once per frame
        void Update()
        {
            // Reapplied every frame, so visibility follows isActive and spriteType even when they
            // are set directly.
            ChooseCurrentPlant();
        }

        public void Remove()
        {
            if (currentPlant != null)
            {
                currentPlant.currentPhase = FarmPlantPhase.Small;    
            }
            isActive = false;
        }

        /// <summary>
        /// Expects an active camp with currentPlant set and owner assigned; callers should check
        /// CanCollect first.
        /// </summary>
        public void Collect()
        {
            OnCollectFeedback?.PlayFeedbacks();
            currentPlant.currentPhase = FarmPlantPhase.Small;
            owner.Collect();
            isActive = false;
            
        }

        public void UpdateCamp(Seed seed, bool isFull, float progress)
        {
            // A null seed keeps the previous id and sprite type.
            if (seed != null)
            {
                currentSeedID = seed.id;
                spriteType = seed.spriteType;
            }

            isActive = isFull;
            
            // The plant is chosen first so that the stage below is set on the model that matches
            // spriteType.
            ChooseCurrentPlant();
            ControlGrowth(progress);
        }

        public void ControlGrowth(float normalizedProgress)
        {
            // Thresholds: 0.3 is Small, 0.5 to just under 0.98 is Medium, and 0.98 and above is
            // Big, so a 500 second seed turns Big at 490. Only NaN fails all three tests and
            // reaches the last branch. An inactive camp keeps its stage.
            if (isActive)
            {
                if (normalizedProgress < 0.5f)
                {
                    currentPlant.currentPhase = FarmPlantPhase.Small;
                }
                else if (normalizedProgress >= 0.5f && normalizedProgress < 0.98f)
                {
                    currentPlant.currentPhase = FarmPlantPhase.Medium;
                }
                else if (normalizedProgress >= 0.98f)
                {
                    currentPlant.currentPhase = FarmPlantPhase.Big;
                }
                else
                {
                    currentPlant.currentPhase = FarmPlantPhase.Small;
                }
            }
        }

        private void ChooseCurrentPlant()
        {
            if (isActive)
            {
                // Rice and Wheat both show the wheat model; any other value leaves the models and
                // currentPlant as they were.
                switch (spriteType)
                {
                    case PlantSprite.Rice:
                        {
                            Wheat.gameObject.SetActive(true);
                            Coffee.gameObject.SetActive(false);
                            Corn.gameObject.SetActive(false);

                            currentPlant = Wheat;
                        }

                        break;
                    case PlantSprite.Corn:
                        {
                            Wheat.gameObject.SetActive(false);
                            Coffee.gameObject.SetActive(false);
                            Corn.gameObject.SetActive(true);

                            currentPlant = Corn;
                        }
                        break;
                    case PlantSprite.Wheat:
                        {
                            Wheat.gameObject.SetActive(true);
                            Coffee.gameObject.SetActive(false);
                            Corn.gameObject.SetActive(false);

                            currentPlant = Wheat;
                        } break;
                    case PlantSprite.Coffee: 
                        Wheat.gameObject.SetActive(false);
                        Coffee.gameObject.SetActive(true);
                        Corn.gameObject.SetActive(false);
                        
                        currentPlant = Coffee;
                        break;
                }
            }
            else
            {
                Wheat.gameObject.SetActive(false);
                Coffee.gameObject.SetActive(false);
                Corn.gameObject.SetActive(false);
                currentPlant = null;
            }

        }
    }
    
}
