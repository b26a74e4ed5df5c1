using Dravirel.MONNetwork;
using UnityEngine;

public class TutorialCheckPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only the locally authoritative player is flagged; other players entering change nothing
        // on this client.
        var mon = other.gameObject.GetComponent<MONPlayerLoad>();
        if (mon != null && mon.hasAuthority)
        {
            mon.tutorialCompleted = true;
        }
    }
    /// <summary>
    /// Also flags a player who is already overlapping when the stay callback fires.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        var mon = other.gameObject.GetComponent<MONPlayerLoad>();
        if (mon != null && mon.hasAuthority)
        {
            mon.tutorialCompleted = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
