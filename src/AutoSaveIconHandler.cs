/*
 * Shows an icon while the player travels. PlayerTraveling fades it in over 0.5 seconds, and
 * PlayerEndTravel waits 1 second and then fades it out over 1.5 seconds.
 */
using com.ootii.Messages;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoSaveIconHandler : MonoBehaviour
{
    public Image icon;
    
    private void Start()
    {
        MessageDispatcher.AddListener("PlayerTraveling", StartTravel);
        MessageDispatcher.AddListener("PlayerEndTravel", EndTravel);
    }

    private void OnDestroy()
    {
        MessageDispatcher.RemoveListener("PlayerTraveling", StartTravel);
        MessageDispatcher.RemoveListener("PlayerEndTravel", EndTravel);
    }

    void EndTravel(IMessage rmessage)
    {
        CancelInvoke("FadeOut");
        this.Invoke("FadeOut", 1f);
    }

    void FadeOut()
    {
        icon.DOFade(0, 1.5f);
    }
    
    void StartTravel(IMessage rmessage)
    {
        // Cancelling here keeps a fade-out left over from an earlier travel end from hiding the
        // icon during this travel.
        CancelInvoke("FadeOut");
        icon.DOFade(1, 0.5f);
    }

    private void Update()
    {
        
    }
}
