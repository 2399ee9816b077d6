/*
 * Pushes three shader values to the shared materials of a hand-filled child list, clamping each
 * value to a fixed range when it changes. Update and Reset both run the three synch steps.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SynchMaterialProps : MonoBehaviour 
{
    
    private float _oldLDR2HDRScale;
    private float _oldNormalProlongationFactor;
    private float _oldHDRShift;

    public float _LDR2HDRScale = 1000.0f;
    public float _normalProlongationFactor = 1.0f;
    /// <summary>
    /// The stored copies start at 0, so these nonzero defaults are sent on the first Update.
    /// </summary>
    public float _HDRShift = 1.0f;


    /// <summary>
    /// Filled in the inspector; nothing in this component adds to it.
    /// </summary>
    public List<GameObject> _children = new List<GameObject>();

	void Start () 
    {
	    
	}
	void Reset()
    {
        SynchLDR2HDRScale();
        SynchNormalProlongationFactor();
        SynchHDRShift();
    }
    

    void SynchLDR2HDRScale()
    {
        if ( _LDR2HDRScale != _oldLDR2HDRScale )
        {
            // The clamp runs only on a change and writes back to the field, so entering 5000
            // stores and sends 3000. The copy then holds the clamped value, so the next Update
            // does nothing.
            _LDR2HDRScale = Mathf.Clamp( _LDR2HDRScale, 0.1f, 3000.0f );
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_LDR2HDRScale", _LDR2HDRScale );
            }

            _oldLDR2HDRScale = _LDR2HDRScale;
        }
    }

    
    void SynchNormalProlongationFactor()
    {
        if ( _normalProlongationFactor != _oldNormalProlongationFactor )
        {
            _normalProlongationFactor = Mathf.Clamp( _normalProlongationFactor, 0.1f, 3.0f );
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_npFactor", _normalProlongationFactor );
            }

            _oldNormalProlongationFactor = _normalProlongationFactor;
        }
    }


    void SynchHDRShift()
    {
        if ( _HDRShift != _oldHDRShift )
        {
            _HDRShift = Mathf.Clamp( _HDRShift, -1.0f, 1.0f );
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_HDRShift", _HDRShift );
            }

            _oldHDRShift = _HDRShift;
        }
    }



    void Update () 
    {
        SynchLDR2HDRScale();
        SynchNormalProlongationFactor();
        SynchHDRShift();

	}
}
