using Dravirel.Rooms;
using UnityEngine;

public class CityPortal : MonoBehaviour
{
    private Portal _portal;

    // Start is called before the first frame update
    void Start()
    {
        _portal = GetComponent<Portal>();
    }

    // Update is called once per frame
    void Update()
    {
        // Applied every frame, so the destination follows NetworkPortal.fromRoom as it changes.
        _portal.isCityPortal = true;

        if(NetworkPortal.Instance != null)
        {
            if(NetworkPortal.Instance.fromRoom != "none")
            {
                 _portal.whereItGoes = NetworkPortal.Instance.fromRoom;
            }
        }

        // A destination of "none" keeps the portal locked.
        _portal.locked = _portal.whereItGoes == "none";
    }
}
