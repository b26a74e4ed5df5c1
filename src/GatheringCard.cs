/*
 * A card can spawn only while its PXTimer is not waiting, and StartCoolDown starts that timer with
 * the shared static timeToPickAgain.
 */
using Mirror;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using UnityEngine;

public class GatheringCard : MonoBehaviour
{
    public GatheringCardType type;
    public static float timeToPickAgain = 5000f;
    public PXTimer timer = new PXTimer();

    public bool CanSpawn => !timer.Waiting;

    public void StartCoolDown()
    {
        timer.StartTimer(timeToPickAgain);
    }
}
