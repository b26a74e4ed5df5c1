/*
 * Holds a timed flag: UseCigarin sets hasCigarin and clears it after time seconds, and the admin
 * console command forwards to the instance set in Start.
 */
using UnityEngine;
using DebuggingEssentials;

public class Cigarin : MonoBehaviour
{
    public static Cigarin Instance;

    public bool hasCigarin;
    public float time = 450;

    void Start()
    {
        Instance = this;
    }

    [ConsoleCommand("FumarCigarin", "", AccessLevel.Admin)]
    public static void ConsumeCigarin()
    {
        Instance.UseCigarin();
    }

    public void UseCigarin()
    {
        hasCigarin = true;
        // Cancelling first restarts the timer, so using it again while active gives a full time
        // from now.
        CancelInvoke(nameof(UnuseCigarin));
        Invoke(nameof(UnuseCigarin), time);
    }

    public void UnuseCigarin()
    {
        hasCigarin = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
