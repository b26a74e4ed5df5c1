using UnityEngine;

public class CitzenInspector : MonoBehaviour
{
    /// <summary>
    /// A hook for callers that have no Citzen reference. It needs a Citzen on the same object.
    /// </summary>
    public void Recover()
    {
        GetComponent<Citzen>().CmdRecover();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
