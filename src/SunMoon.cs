/*
 * Positions a sun and moon on an ellipse from TimeCounter's hour, and shows or hides sun, moon and
 * stars by time of day. Update fetches a counter if none is set, then positions and toggles the
 * bodies. HideCelestialBodies sets hidingBodies, which stops the time-based toggles from
 * reactivating anything until ShowCelestialBodies clears it. Instance exposes the last started
 * component to other code.
 */
using Dravirel.Singletons;
using Dravirel.Time;
using UnityEngine;

public class SunMoon : MonoBehaviour
{
    public static SunMoon Instance;
    public Camera camera;
    public TimeCounter timeCounter;

    private float counter;
    private float radius;

    public GameObject sun;
    public GameObject moon;
    public GameObject stars;

    [Range(0,1f)]
    public float height;

    public bool hidingBodies;

    void Start()
    {
        // Instance is assigned in Start, so anything reading it earlier sees null or a previous
        // component.
        Instance = this;
        radius = camera.orthographicSize;
    }

    public void HideCelestialBodies()
    {
        sun.SetActive(false);
        moon.SetActive(false);
        stars.SetActive(false);
        hidingBodies = true;
    }

    public void ShowCelestialBodies()
    {
        sun.SetActive(true);
        moon.SetActive(true);
        // Stars come back only when TimeCounter.Instance reports night. This reads the static
        // instance, not the timeCounter field.
        if(TimeCounter.Instance.IsNight) stars.SetActive(true);
        hidingBodies = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Retries AccessUtility each frame until a counter is available.
        if (timeCounter == null) timeCounter = AccessUtility.timeCounter;
        UpdatePosition();
    }

    public void UpdatePosition()
    {
        float ratio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
        
        // Hours become radians; no z is given, so both bodies sit at local z 0.
        counter = (timeCounter.TimeInFloat * 2 * Mathf.PI) / 24;
        sun.transform.localPosition =
            new Vector3(Mathf.Cos(-counter) * (radius * height),
                Mathf.Sin(-counter) * radius * ratio);
        moon.transform.localPosition =
            new Vector3(Mathf.Cos(-counter + Mathf.PI) * (radius * height),
                Mathf.Sin(-counter + Mathf.PI) * radius * ratio);

        // Between 7.25 and 16.75, exclusive, the moon and stars are turned off. Outside that
        // window they are turned on only if the moon is inactive. For example, 12.0 hides them and
        // 20.0 shows them.
        if (timeCounter.TimeInFloat > 7.25f && timeCounter.TimeInFloat < 16.75f)
        {
            if (!hidingBodies)
            {
                moon.SetActive(false);
                stars.SetActive(false);
            }
        }
        else
        {
            if(!moon.activeSelf && !hidingBodies)
            {
                moon.SetActive(true);
                stars.SetActive(true);
            }
        }

        // The sun is visible from 4.75 to 19.25, so sun and moon both show from 4.75 to 7.25 and
        // from 16.75 to 19.25.
        if (timeCounter.TimeInFloat < 4.75f || timeCounter.TimeInFloat > 19.25f)
        {
            if (!hidingBodies) sun.SetActive(false);
        }
        else
        {
            if(!sun.activeSelf && !hidingBodies) sun.SetActive(true);
        }

    }

    public void Reset()
    {
        counter = 0;
    }
}
