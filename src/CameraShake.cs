using UnityEngine;

/// <summary>
/// Shakes the object it sits on (a camera): each shake step moves it to a random point within
/// amplitude of where it rested, frequency steps a second, until the duration ends or Stop.
/// </summary>
public class CameraShake : MonoBehaviour
{
    [Header("ShakeCamera defaults")]
    public float amplitude = 0.2f;
    public float frequency = 25f;
    public float duration = 0.15f;

    private bool _shaking;
    private float _amplitude;
    private float _frequency;
    private float _endTime;
    private float _nextStep;
    private Vector3 _restPosition;

    public void ShakeCamera()
    {
        Shake(amplitude, frequency, duration);
    }

    public void Shake(float amplitude, float frequency, float duration)
    {
        if (!_shaking)
            _restPosition = transform.localPosition;
        _shaking = true;
        _amplitude = amplitude;
        _frequency = frequency;
        _endTime = Time.time + duration;
        _nextStep = Time.time;
    }

    public void Stop()
    {
        if (!_shaking)
            return;
        _shaking = false;
        transform.localPosition = _restPosition;
    }

    private void LateUpdate()
    {
        if (!_shaking)
            return;

        if (Time.time >= _endTime)
        {
            Stop();
            return;
        }

        if (Time.time < _nextStep)
            return;

        _nextStep = Time.time + (_frequency > 0f ? 1f / _frequency : 0f);
        Vector2 offset = Random.insideUnitCircle * _amplitude;
        transform.localPosition = _restPosition + new Vector3(offset.x, offset.y, 0f);
    }
}
