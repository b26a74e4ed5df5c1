/*
 * Each frame casts a ray 10 units down from the player against whatIsGround. It eases the camera
 * offset's y toward 2 when ground is hit and toward -2 when it is not.
 */
using Cinemachine;
using Dravirel;
using Dravirel.Singletons;
using UnityEngine;

public class CinemachineOffsetCorrection : MonoBehaviour
{
    public LayerMask whatIsGround;

    private GameObject player;
    private Rigidbody2D rigidbody;
    private CinemachineCameraOffset cameraOffset;

    private float targetY = 2;

    // Start is called before the first frame update
    void Start()
    {
        cameraOffset = GetComponent<CinemachineCameraOffset>();
        player = PlayerManager.instance;
        rigidbody = player.GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Physics2D.Raycast(player.transform.position, Vector2.down, 10, whatIsGround).collider != null)
        {
            targetY = 2;
        }
        else
        {
            targetY = -2;
        }

        // Moves 2.5% of the remaining gap per frame, so going from 2 toward -2 the first frame
        // reaches 1.9, and the speed depends on frame rate.
        cameraOffset.m_Offset.y = Mathf.Lerp(cameraOffset.m_Offset.y, targetY, 0.025f);
    }
}
