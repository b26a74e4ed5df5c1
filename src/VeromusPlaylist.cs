/*
 * Plays or stops two looping tracks in response to dispatcher messages. A PlayerEndTravel message
 * whose travel data has where equal to "vr" plays a track, and any other PlayerEndTravel stops
 * both. VeromusStop and VeromusPlay call the same methods directly. Listeners added in Start are
 * removed in OnDestroy.
 */
using UnityEngine;

using com.ootii.Messages;

public class VeromusPlaylist : MonoBehaviour
{
    public AudioLooper verommusPhase1;
    public AudioLooper verommusPhase2;

    public bool isOnPhase2;

    MessageHandler _onStop;
    MessageHandler _onPlay;

    // Start is called before the first frame update
    void Start()
    {
        MessageDispatcher.AddListener ("PlayerEndTravel", RHandler);
        // The lambdas are kept in fields so OnDestroy can remove these exact delegate instances.
        _onStop = (IMessage m) => { StopAll(); };
        _onPlay = (IMessage m) => { Play(); };
        MessageDispatcher.AddListener("VeromusStop", _onStop);
        MessageDispatcher.AddListener("VeromusPlay", _onPlay);
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("PlayerEndTravel", RHandler);
        // The field is null if Start never ran, and then the removal is skipped.
        if (_onStop != null)
            MessageDispatcher.RemoveListener("VeromusStop", _onStop);
        if (_onPlay != null)
            MessageDispatcher.RemoveListener("VeromusPlay", _onPlay);
    }

    private void RHandler(IMessage rmessage)
    {
        // The cast expects every PlayerEndTravel payload to be TravelData.
        if (((Dravirel.Rooms.TravelData)rmessage.Data).where == "vr")
        {
            Play();
        }
        else
        {
            StopAll();
        }
    }

    public void StopAll()
    {
        verommusPhase1.Stop();
        verommusPhase2.Stop();
    }

    public void Play()
    {
        if(Veromus.Instance != null)
        {
            // Phase two is used only when a Veromus instance exists and reports it; otherwise
            // phase one plays.
            if (Veromus.Instance.isInPhaseTwo)
                verommusPhase2.Play();
            else
                verommusPhase1.Play();
        }
        else
        {
            verommusPhase1.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
