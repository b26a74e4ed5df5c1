using UnityEngine;

public class WorldSpaceToCanvas : MonoBehaviour
{
    public GameObject father;

    // Start is called before the first frame update
    void Start()
    {
        // The scale is fixed once and not updated if the parent scale changes.
        transform.localScale = new Vector3(0.0234375f, 0.0234375f, 0.0234375f);
    }

    // Update is called once per frame
    void Update()
    {
        if (father == null)
            return;

        Vector3 fpos = father.transform.position;

        // Follows father every frame at half a unit above it. It stays in place while father is
        // null.
        transform.position = new Vector3(fpos.x, fpos.y + 0.5f, fpos.z);
    }
}
