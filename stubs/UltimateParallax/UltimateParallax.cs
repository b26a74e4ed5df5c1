// Stand-in for Ultimate Parallax: the layers (children) of a background follow the main camera, each at its own share of the camera's movement; FixParallax anchors them again once the background is shown.
using System.Collections.Generic;
using UnityEngine;

public class UltimateParallax : MonoBehaviour
{
    // Share of the camera's movement a layer follows, by child order: 0 stays put in the world, 1 moves with the camera.
    public float[] layerSpeeds = new float[0];

    readonly List<Vector3> _starts = new List<Vector3>();
    Transform _camera;
    Vector3 _anchor;

    void Awake()
    {
        KeepStarts();
    }

    /// <summary>Takes the camera's position now as the anchor and puts every layer back where it started.</summary>
    public void FixParallax()
    {
        KeepStarts();
        UnityEngine.Camera main = UnityEngine.Camera.main;
        _camera = main != null ? main.transform : null;
        _anchor = _camera != null ? _camera.position : Vector3.zero;
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).localPosition = _starts[i];
    }

    void LateUpdate()
    {
        if (_camera == null) return;
        KeepStarts();
        Vector3 moved = _camera.position - _anchor;
        for (int i = 0; i < transform.childCount; i++)
        {
            float share = i < layerSpeeds.Length ? layerSpeeds[i] : 0.5f;
            transform.GetChild(i).localPosition = _starts[i] + new Vector3(moved.x * share, moved.y * share, 0f);
        }
    }

    void KeepStarts()
    {
        for (int i = _starts.Count; i < transform.childCount; i++)
            _starts.Add(transform.GetChild(i).localPosition);
    }
}
