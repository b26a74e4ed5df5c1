using UnityEngine;

public class CameraExample : MonoBehaviour
{
    public float speed;
    private float currentSpeed;
    private Vector3 curPosition;
    // Start is called before the first frame update
    void Start()
    {
        curPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 inputAxis = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        currentSpeed = speed;
        if (Input.GetKey(KeyCode.LeftAlt))
            currentSpeed *= 1.5f;
        // Normalizing keeps diagonal input from moving faster than a single axis; holding LeftAlt
        // raises the speed by half.
        curPosition += inputAxis.normalized * currentSpeed * Time.deltaTime;
        // The camera eases toward the target point rather than snapping to it.
        transform.position = Vector3.Lerp(transform.position, curPosition, 5 * Time.deltaTime);
    }
}
