using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks amounts per second (damage dealt, healing...) over the last few seconds, plus the last
/// hit and the running total of damage.
/// </summary>
public class NumberPerSecond : MonoBehaviour
{
    [Serializable]
    public class TrackedNumber
    {
        public string id;
        /// <summary>
        /// Amount per second over the window.
        /// </summary>
        public float value;

        [NonSerialized] public Queue<KeyValuePair<float, float>> samples = new Queue<KeyValuePair<float, float>>();
    }

    public static NumberPerSecond Instance;

    /// <summary>
    /// Seconds of samples that each value averages.
    /// </summary>
    public float window = 5f;

    public List<TrackedNumber> valuesList = new List<TrackedNumber>();
    public float lastDamage;
    public float totalDamage;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        foreach (TrackedNumber tracked in valuesList)
            Refresh(tracked);
    }

    public void Track(string id, float amount)
    {
        TrackedNumber tracked = valuesList.Find(t => t.id == id);
        if (tracked == null)
        {
            tracked = new TrackedNumber { id = id };
            valuesList.Add(tracked);
        }

        tracked.samples ??= new Queue<KeyValuePair<float, float>>();
        tracked.samples.Enqueue(new KeyValuePair<float, float>(Time.time, amount));
        Refresh(tracked);

        if (id == "damage")
        {
            lastDamage = amount;
            totalDamage += amount;
        }
    }

    public void ClearTotalDamage()
    {
        totalDamage = 0f;
    }

    private void Refresh(TrackedNumber tracked)
    {
        if (tracked.samples == null)
            return;

        float since = Time.time - window;
        while (tracked.samples.Count > 0 && tracked.samples.Peek().Key < since)
            tracked.samples.Dequeue();

        float sum = 0f;
        foreach (KeyValuePair<float, float> sample in tracked.samples)
            sum += sample.Value;
        tracked.value = window > 0f ? sum / window : sum;
    }
}
