// Stand-in for the AMP audio asset: SFXManager plays a named sound effect of its object library at a point; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    public static SFXManager Main;

    // The library: prefabs holding an AudioSource, found by their name.
    public List<GameObject> sfxObjectLibrary = new List<GameObject>();

    void Awake()
    {
        Main = this;
    }

    /// <summary>
    /// Spawns the library object named sfxName at position (under parent when one is given), plays its
    /// AudioSource after delay at volume, and removes it once the clip has run when autoDestroy is set.
    /// An unknown name logs a warning and plays nothing.
    /// </summary>
    public AudioSource PlayFromSFXObjectLibrary(string sfxName, Vector3 position, float delay, float volume, Transform parent, bool autoDestroy)
    {
        GameObject prefab = sfxObjectLibrary.Find(o => o != null && o.name == sfxName);
        if (prefab == null)
        {
            Debug.LogWarning("SFXManager: no sound effect named " + sfxName);
            return null;
        }
        GameObject go = parent == null
            ? Instantiate(prefab, position, Quaternion.identity)
            : Instantiate(prefab, position, Quaternion.identity, parent);
        AudioSource source = go.GetComponent<AudioSource>();
        if (source == null) source = go.AddComponent<AudioSource>();
        source.volume = volume;
        source.PlayDelayed(delay);
        if (autoDestroy && !source.loop)
            Destroy(go, delay + (source.clip != null ? source.clip.length : 0f));
        return source;
    }
}
