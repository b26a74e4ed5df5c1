using DG.Tweening;
using Dravirel.UI;
using Dravirel.Rooms;
using Rewired;
using UnityEngine;

/// <summary>
/// Has no behaviour; both Unity callbacks are empty.
/// </summary>
public class CameraTrailerController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
