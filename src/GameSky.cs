/*
 * Places a sun and a moon on opposite sides of an ellipse around this object, using the hour read
 * from a TimeManager each frame. Start takes the camera's orthographic size as the radius and
 * gives the animator a speed of one over the day length.
 */
using UnityEngine;

public class GameSky : MonoBehaviour
{
    public Camera camera;
    public TimeManager timeManager;
    public Animator animator;

    private float counter;
    private float radius;

    public GameObject sun;
    public GameObject moon;

    [Range(0,1f)]
    public float height;

    private float rotation;

    void Start()
    {
        radius = camera.orthographicSize;
        // minutesInDay is a float, so this is float division; a day length of zero gives infinity.
        animator.SetFloat("speed", 1/timeManager.minutesInDay);
        rotation = timeManager.time;
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePosition();
    }

    public void UpdatePosition()
    {
        float ratio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;

        // Maps hours 0–24 onto 0–2π radians: hour 6 gives π/2 and hour 12 gives π.
        counter = (timeManager.time * 2 * Mathf.PI) / 24;
        // The negated angle moves the sun clockwise. Horizontal reach is scaled by height and
        // vertical reach by screen aspect ratio.
        sun.transform.localPosition =
            new Vector3(Mathf.Cos(-counter) * (radius * height),
                Mathf.Sin(-counter) * radius * ratio, 1f);
        // Adding π keeps the moon opposite the sun. At hour 6 the sun sits at (0, -radius*ratio)
        // and the moon at (0, radius*ratio).
        moon.transform.localPosition =
            new Vector3(Mathf.Cos(-counter + Mathf.PI) * (radius * height),
                Mathf.Sin(-counter + Mathf.PI) * radius * ratio, 1f);

    }

    public void Reset()
    {
        counter = 0;
    }
}
