using UnityEngine;

/// <summary>
/// Empty component; it holds no data or behaviour.
/// </summary>
public class dsf : MonoBehaviour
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
