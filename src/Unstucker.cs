/*
 * While this client has authority, it counts five seconds whenever the ground sensor detects any
 * object and asks Passport to travel to its current location if that count runs out.
 */
using Mirror;
using Dravirel.Helpers;
using Dravirel.Rooms;
using SensorToolkit;
using System.Linq;
using UnityEngine;

public class Unstucker : NetworkBehaviour
{
    public RangeSensor2D _groundSensor;
    PXTimer _timer = new PXTimer();
    // Start is called before the first frame update
    void Start()
    {
        if (!base.hasAuthority) return;
        _timer.OnTimerEnd += TimerOnOnTimerEnd;
    }

    void TimerOnOnTimerEnd()
    {
        Passport.Instance.RequestTravel(Passport.Instance.whereIam, "none");
    }

    // Update is called once per frame
    void Update()
    {
        if (!base.hasAuthority) return;
        _timer.Evaluate();
        if (_groundSensor != null)
        {
            if (_groundSensor.DetectedObjects.Any())
            {
                // The timer restarts only when it is not already waiting, so continuous detection
                // finishes one five-second count instead of resetting it every frame.
                if (!_timer.Waiting)
                {
                    _timer.StartTimer(5);
                }
            }
            else
            {
                _timer.ClearTimer();
            }
        }
    }
}
