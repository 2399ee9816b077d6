/*
 * Keeps the Earth surface patch materials in step with the values edited on this component. Awake
 * looks up the north and south patch objects by name across the whole scene and lowers anisotropic
 * filtering on textures. Each Update compares seven public floats with the values last sent. When
 * one has changed, it calls SetFloat on every patch's shared material. Four properties have their
 * own methods, and three go through the SyncProperty helper, which follows the same rule.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class EarthSurfaceMaterialSynchronizer : MonoBehaviour 
{
    private float _oldLDR2HDRScale;
    /// <summary>
    /// Starts at -1 so the default shift of 0.0 still differs and is sent on the first Update; the
    /// other copies start at 0 and rely on nonzero defaults.
    /// </summary>
    private float _oldHDRShift = -1.0f;
    private float _oldNormalProlongationFactor;
    private float _oldLightDiffuseIntensity;
    private float _oldWaterSurfaceIntensityLowerThreshold;
    private float _oldWaterSurfaceIntensityUpperThreshold;
    private float _oldSpecularHighlightSharpness;
    
    public  float _LDR2HDRScale = 148.0f;

    public  float _HDRShift     = 0.0f;


    public  float _normalProlongationFactor = 1.0f;


    public float _lightDiffuseIntensity = 1.0f;


    public float _waterSurfaceIntensityLowerThreshold = 0.5f;


    public float _waterSurfaceIntensityUpperThreshold = 1.0f;


    public float _specularHighlightSharpness = 1.0f;

    private List<GameObject> _children = new List<GameObject>();
    



	void Awake () 
    {
        _children.Clear();

        //north patch children
        for ( int i = 1; i <= 5; ++i )
        {
            for ( int j = 0; j < 10; ++j )
            {
                // The names join the two digits, so i = 3, j = 7 looks up "Earth_NPatch37". The
                // loops try Earth_NPatch10 through Earth_NPatch59, at most 50 objects per
                // hemisphere. GameObject.Find searches the whole scene and returns only active
                // objects.
                GameObject go = GameObject.Find( "Earth_NPatch" + i.ToString() + j.ToString() );

                if ( go != null )
                {
                    _children.Add( go );
                }
            }
        }

        //south patch children
        for ( int i = 1; i <= 5; ++i )
        {
            for ( int j = 0; j < 10; ++j )
            {
                GameObject go = GameObject.Find( "Earth_SPatch" + i.ToString() + j.ToString() );

                if ( go != null )
                {
                    _children.Add( go );
                }
            }
        }


        // Sets anisoLevel to 2 on every Texture2D that FindObjectsOfType returns, not only on
        // those used by the patches.
        foreach ( Texture2D tex in FindObjectsOfType( typeof( Texture2D ) ) )
        {
            tex.anisoLevel = 2;
        }
	}
	




	void Start () 
	{
	    
	}
	



    
    void SynchLDR2HDRScale()
    {
        if ( _LDR2HDRScale != _oldLDR2HDRScale )
        {
            foreach ( GameObject child in _children )
            {
                // sharedMaterial is the asset itself, so patches that share one material all see
                // the new value at once.
                child.renderer.sharedMaterial.SetFloat( "_LDR2HDRScale", _LDR2HDRScale );
            }

            _oldLDR2HDRScale = _LDR2HDRScale;
        }
    }


    void SynchHDRShift()
    {
        if ( _HDRShift != _oldHDRShift )
        {
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_HDRShift", _HDRShift );
            }

            _oldHDRShift = _HDRShift;
        }
    }

    void SynchNormalProlongationFactor()
    {
        if ( _normalProlongationFactor != _oldNormalProlongationFactor )
        {
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_npFactor", _normalProlongationFactor );
            }

            _oldNormalProlongationFactor = _normalProlongationFactor;
        }
    }

    void SynchLightDiffuseIntensity()
    {
        if ( _oldLightDiffuseIntensity != _lightDiffuseIntensity )
        { 
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_LightDiffuseIntensity", _lightDiffuseIntensity );
            }

            _oldLightDiffuseIntensity = _lightDiffuseIntensity;
        }
    }

    /// <summary>
    /// oldValue is taken by ref so the stored value lands in the caller's field; name is the shader
    /// property to set.
    /// </summary>
    void SyncProperty( ref float oldValue, ref float newValue, string name )
    {
        if ( oldValue != newValue )
        {
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( name, newValue );
            }

            oldValue = newValue;
        }
    }
	


    void Update () 
    {
        SynchLDR2HDRScale();   
        SynchHDRShift();
        SynchNormalProlongationFactor();
        SynchLightDiffuseIntensity();

        SyncProperty( ref _oldWaterSurfaceIntensityLowerThreshold, 
                      ref _waterSurfaceIntensityLowerThreshold, 
                      "_WaterSurfaceIntensityLowerThreshold" );

        SyncProperty( ref _oldWaterSurfaceIntensityUpperThreshold, 
                      ref _waterSurfaceIntensityUpperThreshold, 
                      "_WaterSurfaceIntensityUpperThreshold" );

        SyncProperty( ref _oldSpecularHighlightSharpness, 
                      ref _specularHighlightSharpness,
                      "_SpecularSharpness" );
	}



}
