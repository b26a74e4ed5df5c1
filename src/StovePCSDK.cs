/*
 * An empty component with no members; it does nothing at runtime.
 */
using Steamworks;
using UnityEngine;


public class StovePCSDK : MonoBehaviour
{
}
