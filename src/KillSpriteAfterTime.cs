/*
 * Destroys its object once aliveTime seconds have passed. If fadeAway is set, it also sets the
 * sprite's alpha each frame from fadeCurve, sampled at elapsed time divided by aliveTime.
 */
using UnityEngine;

public class KillSpriteAfterTime : MonoBehaviour
{
    private float timer = 0;
    public float aliveTime;
    public bool fadeAway;

    public AnimationCurve fadeCurve;
    public SpriteRenderer sr;

    // Update is called once per frame
    void Update()
    {
        // An aliveTime of 0 or less turns off both destruction and fading.
        if(aliveTime > 0)
        {
            if(timer >= aliveTime)
            {
                Destroy(gameObject);
            }

            if(fadeAway)
            {
                float alpha = fadeCurve.Evaluate(timer / aliveTime);
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);
            }

            timer += Time.deltaTime;
        }
    }
}
