using UnityEngine;

public class VeromusDungeonBlocker : MonoBehaviour
{
    public GameObject blocker;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(blocker != null && NoyahSave.Instance != null)
        {
            // Re-evaluated every frame, so the blocker follows the achievement flag both ways,
            // including if it is revoked.
            if (NoyahSave.Instance.achievementStats.CanDoVerommus == true)
                blocker.SetActive(false);

            // The two checks are separate; if neither matches, the blocker keeps its last state.
            if (NoyahSave.Instance.achievementStats.CanDoVerommus == false)
                blocker.SetActive(true);
        }
    }
}
