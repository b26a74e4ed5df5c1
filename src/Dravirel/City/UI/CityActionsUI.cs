/*
 * Drives the building panel from the local player's lot state each frame. While the player is on a
 * lot, P toggles the panel, and it opens only when Swift.Instance reports no other UI in use;
 * every change sends UsingUI. Leaving the lot closes an open panel. The LotBuild balloon is shown
 * only over an empty lot, and the panel also closes when LotDetector sends CloseBuildingUI after a
 * build request.
 */
using com.ootii.Messages;
using DG.Tweening;
using Mirror;
using Dravirel;
using Dravirel.Inventory;
using Dravirel.RPG;
using TMPro;
using UnityEngine;
using MoreMountains.Tools;
using Dravirel.City;
using SensorToolkit;

namespace Dravirel.City.UI
{
    public class CityActionsUI : MonoBehaviour
    {
        public static CityActionsUI Instance;

        public GameObject buildingUI;

        public bool isBuildingUIOpen = false;

        void Start()
        {
            Instance = this;

            MessageDispatcher.AddListener("CloseBuildingUI", CloseBuildingUI);
        }

        void OnDestroy()
        {
            MessageDispatcher.RemoveListener("CloseBuildingUI", CloseBuildingUI);
        }

        /// <summary>
        /// Sends no UsingUI of its own, because RequestBuild sends UsingUI false just before this
        /// message.
        /// </summary>
        private void CloseBuildingUI(IMessage e)
        {
            buildingUI.SetActive(false);
            isBuildingUIOpen = false;
        }

        public void Update()
        {
            // Nothing runs until the owning player's LotDetector has started and set Instance.
            if (LotDetector.Instance == null) return;

            if (LotDetector.Instance.isOnLot)
            {
                if (Input.GetKeyDown(KeyCode.P))
                {
                    if (isBuildingUIOpen)
                    {
                        buildingUI.SetActive(false);
                        isBuildingUIOpen = false;
                        MessageDispatcher.SendMessage(this, "UsingUI", false);
                    }
                    else
                    {
                        if (!Swift.Instance.isUsingUI)
                        {
                            buildingUI.SetActive(true);
                            isBuildingUIOpen = true;
                            MessageDispatcher.SendMessage(this, "UsingUI", true);
                        }
                    }
                }
            }
            else
            {
                // Walking off the lot with the panel open closes it and releases UI use.
                if (isBuildingUIOpen)
                {
                    buildingUI.SetActive(false);
                    isBuildingUIOpen = false;
                    MessageDispatcher.SendMessage(this, "UsingUI", false);
                }
            }

            // The balloon message is sent again every frame; it is shown only while standing on a
            // lot with BuildingType.None.
            if (LotDetector.Instance.isOnLot)
            {
                if (LotDetector.Instance.lot != null)
                {
                    if (LotDetector.Instance.lot.buildingType == BuildingType.None)
                    {
                        MessageDispatcher.SendMessage(gameObject, "ShowBallon", "LotBuild");
                    } else
                    {
                        MessageDispatcher.SendMessage(gameObject, "HideBallon", "LotBuild");
                    }
                } else
                {
                    MessageDispatcher.SendMessage(gameObject, "HideBallon", "LotBuild");
                }
            } else
            {
                MessageDispatcher.SendMessage(gameObject, "HideBallon", "LotBuild");
            }
        }
    }
}
