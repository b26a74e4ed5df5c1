/*
 * Moves the object around its starting position, with cosine on X and sine on Y. The angle comes
 * from the game clock, and each frame tweens toward that frame's target.
 */
using UnityEngine;

using Dravirel.Time;

using DG.Tweening;

public class WaveObject : MonoBehaviour
{
    public bool sinoide = true;
    public bool cosinoide = false;
    public float amplitude = 5f;
    public float speed = 5f;

    public float currentAngle;

    private Vector3 origin;

    private Tween tween;

    private void Start()
    {
        origin = transform.position;
    }

    public float ClockToRadian()
    {
        float time = TimeCounter.Instance.TimeInFloat;
        float pi = Mathf.PI;
        // This is integer arithmetic giving 12, so time 6 yields pi/2 before speed is applied.
        float hours = 60 * 12 / 60;
        return time * pi / hours;
    }

    void Update()
    {
        currentAngle = ClockToRadian() * speed;

        var y = Mathf.Sin(currentAngle);
        var x = Mathf.Cos(currentAngle);

        Vector3 move = origin + new Vector3(cosinoide == true ? x : 0, sinoide == true ? y : 0, 0) * amplitude;

        // The previous tween is killed each frame, so only the newest 0.5-second move is active.
        if(tween != null)
            tween.Kill();

        tween = transform.DOMove(move, 0.5f);
    }
}
