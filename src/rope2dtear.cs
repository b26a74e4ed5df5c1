using UnityEngine;

public class Rope2DTear : MonoBehaviour
{
    private GameObject[] ropeBits;
    /// <summary>
    /// Extra slack beyond two radii that a link allows before tearing.
    /// </summary>
    [Range(0.2f, 1.5f)]
    public float ropeStretchValue = 1.1f;
    private float distance;
    private int childCount;

    // Use this for initialization
    void Start()
    {
        //find count of children objects
        childCount = transform.childCount;

        //create array of bit object that depends on child count
        ropeBits = new GameObject[transform.childCount];

        //for all bits assign child objects
        for (int i = 0; i < transform.childCount; i++)
        {
            // Children are taken in hierarchy order; each bit is measured against the one before
            // it.
            ropeBits[i] = transform.GetChild(i).gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //optimalization for not checking childrens array if child count in tear array was changed
        if (childCount != transform.childCount)
        {
            //create array of bit object that depends on child count
            ropeBits = new GameObject[transform.childCount];

            //for all bits assign child objects
            for (int i = 0; i < transform.childCount; i++)
            {
                ropeBits[i] = transform.GetChild(i).gameObject;
            }

            // The count is stored after rebuilding so the loop below indexes an array sized to the
            // current children.
            childCount = transform.childCount;
        }

        //for every object in bits array with has circle collider do calculation for tearing
        for (int i = 0; i < transform.childCount; i++)
        {
            // Skips the first bit, which has nothing before it, and bits already destroyed.
            if (ropeBits[i] != ropeBits[0] && ropeBits[i] != null)
            {
                distance = Vector3.Distance(ropeBits[i].transform.position, ropeBits[i - 1].transform.position);
                if (ropeBits[i].GetComponent<CircleCollider2D>() != null)
                {
                    // Tears past radius * (2 + stretch) * x scale: radius 0.5, stretch 1.1 and
                    // scale 1 tear beyond 1.55 units.
                    if (distance > ropeBits[i].GetComponent<CircleCollider2D>().radius * (2+ropeStretchValue) * ropeBits[i].transform.localScale.x)
                    {
                        if (ropeBits[i].GetComponent<HingeJoint2D>() != null)
                        {
                            // The joints are disabled, not destroyed, so the bit stays in place in
                            // the child list.
                            ropeBits[i].GetComponent<HingeJoint2D>().enabled = false;
                        }

                        if (ropeBits[i].GetComponent<DistanceJoint2D>() != null)
                        {
                            ropeBits[i].GetComponent<DistanceJoint2D>().enabled = false;
                        }
                    }
                }
            }
        }
    }
}
