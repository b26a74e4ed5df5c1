using UnityEngine;
using Mirror;

using Dravirel.Singletons;
using Dravirel.Time;
using Dravirel.NoyahEvents;

using Random = UnityEngine.Random;

/*
	Handles Rain / Probability to start and End a rain on the server
*/

public class RainLauncher : NetworkBehaviour
{

	TimeCounter timeCounter;
	EventManager eventManager;

	void Update()
	{
		// Server Only
		if (!isServer) return;

		// get Time Counter
		if (timeCounter == null)
		{
			timeCounter = AccessUtility.timeCounter;
			// Subscribed once, when the counter is first found.
			timeCounter.onTimeChanged.AddListener(TryRain);
		}

		// get Event Manager
		if (eventManager == null)
		{
			eventManager = AccessUtility.eventManager;
		}
	}

	/*
		Try to start or end a rain
	*/
	public void TryRain(TimeData time)
	{
		// start rain
		if (Probability.GiveMe(100f / (averageHoursToRain * 60f)))
		{
			RpcStartRain();
		}

		// end rain
		else if (eventManager.actualEventKey.Equals(rainKey) && Probability.GiveMe(100f / (averageHoursDuration * 60f)))
		{
			RpcEndRain();
		}
	}

	// event key of rain effect
	public string rainKey = "rain";
	// in hours
	public float averageHoursToRain = 72;
	public float averageHoursDuration = 3;

	/*
		Start Rain on all Clients
	*/
	[ClientRpc]
	public void RpcStartRain()
	{
		// Clears the current event first so rain replaces it.
		if (eventManager == null) eventManager = AccessUtility.eventManager;
		eventManager.Clear();
		eventManager.SetEvent(rainKey);
	}

	/*
		End Rain on all Clients
	*/
	[ClientRpc]
	public void RpcEndRain()
	{
		if (eventManager == null) eventManager = AccessUtility.eventManager;
		eventManager.Clear();
		eventManager.SetEvent("none");
	}
}
