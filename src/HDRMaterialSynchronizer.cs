/*
 * Pushes two HDR tuning values to the shared material of every listed child whenever either value
 * changes, clamping them first. Each setter compares against the last value it pushed, so
 * unchanged values cost nothing per frame.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class HDRMaterialSynchronizer : MonoBehaviour
{
    public List<GameObject> _children = new List<GameObject>();
    public float _LDR2HDRScale = 1000f;
    public float _HDRShift = 1.0f;

    /// <summary>
    /// Starting at 0 means the default scale of 1000 and the default shift of 1 both differ from
    /// it, so the first Update pushes them.
    /// </summary>
    private float _oldLDR2HDRScale = 0.0f;
    private float _oldHDRShift = 0.0f;

    // Use this for initialization
    void Start()
    {
    }

    private void SynchLDR2HDRScale()
    {
        if (_LDR2HDRScale != _oldLDR2HDRScale)
        {
            // The clamped value is written back into the public field, so out-of-range inspector
            // input snaps into range.
            _LDR2HDRScale = Mathf.Clamp(_LDR2HDRScale, 0.00001f, 3000.0f);

            foreach (var child in _children)
            {
                // Setting sharedMaterial changes every object that uses this material, not only
                // this child.
                child.renderer.sharedMaterial.SetFloat("_LDR2HDRScale", _LDR2HDRScale);
            }

            _oldLDR2HDRScale = _LDR2HDRScale;
        }
    }

    private void SynchHDRShift()
    {
        if (_HDRShift != _oldHDRShift)
        {
            _HDRShift = Mathf.Clamp(_HDRShift, -1.0f, 1.0f);

            foreach (var child in _children)
            {
                child.renderer.sharedMaterial.SetFloat("_HDRShift", _HDRShift);
            }

            _oldHDRShift = _HDRShift;
        }
    }

    // Update is called once per frame
    void Update()
    {
        SynchLDR2HDRScale();
        SynchHDRShift();
    }
}
