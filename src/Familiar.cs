/*
 * Networked familiar that levels up from experience. AddXP starts a coroutine that waits a quarter
 * second, adds the xp, and compares the total with the threshold read from FamiliarBag's shared
 * xpPerLevel curve. On reaching the threshold it raises the level, capped at maxLevel, zeroes the
 * xp and plays a pooled effect. Every call ends by sending this id's level and xp through
 * Owner.RpcUpdateXp.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using Mirror;
using Dravirel.Familiars;
using UnityEngine;
using UnityEngine.Serialization;

public class Familiar : NetworkBehaviour
{
    public static int maxLevel = 25;
    
    public FamiliarOwner Owner;
    
    public string id;
    public string title;
    public string defaultDescription;

    [SerializeField]
    private string _element;
    public string Element => _element;

    public int currentLevel = 1;
    public int currentXp = 0;

    /// <summary>
    /// Evaluates the curve at the next level and floors the result. For example, at level 3 it
    /// reads the value at 4, and 120.7 becomes 120.
    /// </summary>
    public int levelXp => Mathf.FloorToInt(xpPerLevel.Evaluate(currentLevel + 1));

    /// <summary>
    /// Requires FamiliarBag.Instance to exist whenever levelXp is read.
    /// </summary>
    public AnimationCurve xpPerLevel => FamiliarBag.Instance.xpPerLevel;
    
    [Header("FX")]
    public GameObject fx;

    void Start()
    {

    }

    public void AddXP(int value)
    {
        StartCoroutine(AddXPRoutine(value));
    }

    public IEnumerator AddXPRoutine(int value)
    {
        yield return new WaitForSeconds(0.25f);
        
        currentXp += value;

        Debug.Log($"Current xp {currentXp} | Level xp {levelXp}");
        
        // At most one level is gained per call, and any xp beyond the threshold is lost when xp is
        // reset to 0.
        if (currentXp >= levelXp)
        {
            currentLevel += 1;
            // At level 25 the level stays 25, but xp still resets to 0 on each threshold.
            currentLevel = Mathf.Clamp(currentLevel, 1, maxLevel);
            currentXp = 0;


            // Errors from the effect are only logged, so the owner update below still runs.
            try
            {
                Fx();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }

        Owner.RpcUpdateXp(id, currentLevel, currentXp);
    }

        private void Fx()
        {
                if (fx != null)
                {
                        GameObject gm = LeanPool.Spawn(fx, transform.position, Quaternion.identity);
                        // The spawned effect is returned to the pool after 5 seconds.
                        LeanPool.Despawn(gm, 5);
                        
                        ParticleSystem part = gm.GetComponent<ParticleSystem>();
                        AudioSource sound = gm.GetComponent<AudioSource>();

                        if (part != null)
                                part.Play();

                        if (sound != null)
                                sound.Play();
                }
        }
}
