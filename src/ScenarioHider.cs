/*
 * Hides a scenery object during a daily time window by disabling its sprite and collider, stopping
 * its particles and muting its audio. Hours are mapped onto a circle on which 24 hours equals 2π.
 * Windows that cross midnight are unwrapped past 2π so that a single range check still works.
 */
using Dravirel.Time;
using UnityEngine;


public class ScenarioHider : MonoBehaviour
{
    public TimeData startHour;
    public TimeData endHour;

    private SpriteRenderer _spriteRenderer;
    private Collider2D _collider2D;
    private AudioSource _audio;
    private ParticleSystem _particle;

    public float StartHourRadian => TimeToRadian(startHour.GetFloat());

    /// <summary>
    /// When the window wraps past midnight, the end moves up a full turn, so start 22 and end 4
    /// give an end of 28π/12.
    /// </summary>
    public float EndHourRadian => startHour.GetFloat() > endHour.GetFloat() ? TimeToRadian(endHour.GetFloat()) + 2 * Mathf.PI : TimeToRadian(endHour.GetFloat());

    private float _defaultVolume = 0f;

    void Start()
    {
        _particle = GetComponent<ParticleSystem>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _collider2D = GetComponent<Collider2D>();
        _audio = GetComponent<AudioSource>();

        if (_audio != null)
            _defaultVolume = _audio.volume;
    }

    public float TimeToRadian(float time)
    {
        var pi = Mathf.PI;

        var hours = 12f;

        return (time * pi) / hours;
    }

    public bool ShouldHide()
    {
        if (TimeCounter.Instance != null)
        {
            float timeInHours = TimeCounter.Instance.TimeInFloat;

            float currentTime = TimeToRadian(timeInHours);

            // For a wrapped window, early-morning times are also shifted a full turn: at 2 h,
            // 2π/12 becomes 26π/12, which lies inside the range 22π/12 to 28π/12.
            if (endHour.GetFloat() < startHour.GetFloat())
                if (timeInHours >= 0 && timeInHours < endHour.GetFloat())
                    currentTime += Mathf.PI * 2f;


            // The bounds are exclusive, so at exactly the start or end hour the object stays
            // visible.
            if (currentTime > StartHourRadian && currentTime < EndHourRadian)
                return true;
            else
                return false;


        }

        return false;
    }

    void Update()
    {
        if (_spriteRenderer != null)
            _spriteRenderer.enabled = !ShouldHide();

        if (_collider2D != null)
            _collider2D.enabled = !ShouldHide();

        if (_particle != null)
            if (!ShouldHide())
            {
                if (!_particle.isPlaying)
                    _particle.Play();
            }
            else
            {
                _particle.Stop();
            }

        if (_audio != null)
        {
            // Showing the object restores the volume captured in Start.
            if (ShouldHide())
                _audio.volume = 0f;
            else
                _audio.volume = _defaultVolume;
        }


    }
}
