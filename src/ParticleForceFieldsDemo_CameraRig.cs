/*
 * Orbits a pivot with the horizontal and vertical input axes. The target angles are clamped to
 * ±rotationLimit, and the pivot eases toward them. Pressing R restores the starting angles.
 */
using UnityEngine;

public class ParticleForceFieldsDemo_CameraRig : MonoBehaviour
{
    public Transform pivot;

    [Range(0, 90)]
    public float rotationLimit = 90f;
    public float rotationSpeed = 2f;
    public float rotationLerpSpeed = 4f;

    private Vector3 targetRotation;
    private Vector3 startRotation;

    void Start()
    {
        startRotation = pivot.localEulerAngles;
        targetRotation = startRotation;
    }

    void Update()
    {
        var rh = Input.GetAxis("Horizontal");
        var rv = Input.GetAxis("Vertical");

        if (Input.GetKeyDown(KeyCode.R))
        {
            targetRotation = startRotation;
        }

        rh = rh * rotationSpeed;
        rv = rv * rotationSpeed;

        // Horizontal input turns around y and vertical around x; a full axis at rotationSpeed 2
        // adds 2 degrees per frame.
        targetRotation.y += rh;
        targetRotation.x += rv;

        targetRotation.x = Mathf.Clamp(targetRotation.x, -rotationLimit, rotationLimit);
        targetRotation.y = Mathf.Clamp(targetRotation.y, -rotationLimit, rotationLimit);

        var rota = pivot.localEulerAngles;
        // LerpAngle takes the short way around, so a reading of 350 moves toward a target of -10
        // without spinning through 180.
        rota.x = Mathf.LerpAngle(rota.x, targetRotation.x, Time.deltaTime * rotationLerpSpeed);
        rota.y = Mathf.LerpAngle(rota.y, targetRotation.y, Time.deltaTime * rotationLerpSpeed);

        pivot.localEulerAngles = rota;
    }
}
