/*
 * StressTest performs one lookup of every object tagged Player.
 */
using UnityEngine;

public class StressTestFind : MonoBehaviour
{
    public void StressTest()
    {
        var players = GameObject.FindGameObjectsWithTag("Player");
    }
}
