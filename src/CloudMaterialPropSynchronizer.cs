/*
 * Pushes inspector-edited float values into the shared materials of up to eight named child
 * objects, so one component drives the cloud shader settings. Awake gathers the children once.
 * Each Update then runs six synch steps. Each step compares a public value with its private copy
 * of what was last sent and calls SetFloat only when they differ. Because the component runs in
 * edit mode, edits show in the Scene view without playing.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CloudMaterialPropSynchronizer : MonoBehaviour 
{
    private Color32 _oldMatDiffColor    = new Color32( 0,  0,  0,  0 );
    public  Color32 matDiffColor        = new Color32( 255,255,255,255 );
    
    private Color32 _oldLightDiffColor  = new Color32( 0,  0,  0,  0 );
    public  Color32 lightDiffColor      = new Color32( 255,255,255,255 );

    /// <summary>
    /// The private copies start at 0, so a public value left at 0 is not sent until it changes,
    /// while each nonzero default is sent on the first Update.
    /// </summary>
    private float _oldNormalProlongationFactor;
    public  float normalProlongationFactor = 2.0f;
    
    private float _oldLDR2HDRScale;
    public  float LDR2HDRScale = 2.0f;

    private float _oldLightDiffuseIntensity;
    public  float lightDiffuseIntensity = 1.0f;

    private float _oldTransparencyFactor;
    public  float transparencyFactor = 1.0f;

    private float _oldTransparencyShift;
    public  float transparencyShift = 1.0f;

    private float _oldAlphaFactor;
    public  float alphaFactor = 1.0f;


    

    /// <summary>
    /// Filled by Awake; entries added by hand in the inspector are cleared there.
    /// </summary>
    public List<GameObject> _children = new List<GameObject>();

    void Awake()
    {
        _children.Clear();

        //north children
        for ( int i = 1; i <= 4; ++i )
        {
            // transform.Find with a plain name looks only at direct children, so NH1 to NH4 must
            // sit right under this object; a missing one is skipped without error.
            Transform t = transform.Find( "NH" + i.ToString() );

            if ( t != null ) 
            {
                _children.Add( t.gameObject );
            }
        }

        //south children
        for ( int j = 1; j <= 4; ++j )
        {
            // South children follow the north ones, so the list order is NH1 to NH4, then SH1 to
            // SH4.
            Transform t = transform.Find( "SH" + j.ToString() );

            if ( t != null )
            {
                _children.Add( t.gameObject );
            }
        }
    }

	void Start () 
    {
	    
	}
	

	void Update () 
    {
        SynchLDR2HDRScale();
        SynchNormalProlongationFactor();
        SynchLightDiffuseIntensity();
        SynchTransparencyFactor();
        SynchTransparencyShift();
        SynchAlphaFactor();
	}







    void SynchLDR2HDRScale()
    {
        if ( LDR2HDRScale != _oldLDR2HDRScale )
        {
            foreach ( GameObject child in _children )
            {
                // sharedMaterial is the material asset itself, so the value reaches every renderer
                // using it, not just this child.
                child.renderer.sharedMaterial.SetFloat( "_LDR2HDRScale", LDR2HDRScale );
            }

            // Recorded only after all children are updated, so later Updates stay quiet until the
            // value changes again.
            _oldLDR2HDRScale = LDR2HDRScale;
        }
    }


    void SynchNormalProlongationFactor()
    {
        if ( normalProlongationFactor != _oldNormalProlongationFactor )
        {
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_npFactor", normalProlongationFactor );
            }

            _oldNormalProlongationFactor = normalProlongationFactor;
        }
    }

    void SynchLightDiffuseIntensity()
    {
        if ( _oldLightDiffuseIntensity != lightDiffuseIntensity )
        {
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_LightDiffuseIntensity", lightDiffuseIntensity );
            }

            _oldLightDiffuseIntensity = lightDiffuseIntensity;
        }
    }


    void SynchTransparencyFactor()
    {
        // The clamp writes back into the public field, so an inspector entry of 1.4 becomes 1.0
        // (and -0.3 becomes 0.0) before it is compared and sent.
        transparencyFactor = transparencyFactor > 1.0 ? 1.0f : 
                             transparencyFactor < 0.0 ? 0.0f : 
                             transparencyFactor;

        if ( transparencyFactor != _oldTransparencyFactor )
        {
            foreach( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_Transparency", transparencyFactor );
            }

            _oldTransparencyFactor = transparencyFactor;
        }
    }


    void SynchTransparencyShift()
    {
        if ( transparencyShift != _oldTransparencyShift )
        {
            foreach( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "fShift", transparencyShift );
            }

            _oldTransparencyShift = transparencyShift;
        }
    }

    void SynchAlphaFactor()
    {
        if ( alphaFactor != _oldAlphaFactor )
        {
            foreach ( GameObject child in _children )
            {
                child.renderer.sharedMaterial.SetFloat( "_AlphaFactor", alphaFactor );
            }

            _oldAlphaFactor = alphaFactor;
        }
    }


}
