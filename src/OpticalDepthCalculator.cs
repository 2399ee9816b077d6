/*
 * Builds an optical depth lookup texture for the atmosphere shaders with a native plugin, and
 * shares it between the two atmosphere materials taken from MaterialChooser. Start creates the
 * texture, pins its pixel array and binds the texture to both materials. Update reads scale depth
 * and radii from this object's current material. When they or the sample count change, the plugin
 * refills the pixels, which are uploaded and saved as a PNG, and the three values are copied to
 * the other material.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;

[ExecuteInEditMode]
[RequireComponent(typeof(MaterialChooser))]
public class OpticalDepthCalculator : MonoBehaviour 
{

	//global materials
	Material _atmosphereFromSpace;
	Material _atmosphereFromWithin;
	
	//local variables
    int _width = 1024, _height = 1024;
	Texture2D _opticalDepthTex = null;
    /// <summary>
    /// Compared with a stored copy each Update, so changing it in the inspector forces a rebuild.
    /// </summary>
    public int _numSampleSpheres = 100;
	
	//for interopting with the dll
	Color[] _pixels;
	/// <summary>
	/// Pinned so the native plugin can write straight into the managed pixel array; the handle
	/// stays valid until OnDestroy frees it.
	/// </summary>
	GCHandle _pixelsHandle;
	
	//cached values to prevent frequently updating the texture
    float _oldScaleDepth = -1.0f;
	float _oldOuterRadius = -1.0f;
	float _oldInnerRadius = -1.0f;
	float _oldNumSampleSpheres = -1.0f;


	void Awake()
	{
        MaterialChooser mc = GetComponent<MaterialChooser>();
        if ( ! mc )
            Debug.LogError( "MaterialChooser script has not been added" );

        _atmosphereFromSpace  = mc.atmosphereFromSpace;
        _atmosphereFromWithin = mc.atmosphereFromWithin;
	}


	void Start () 
	{
        //create the texture
        _opticalDepthTex = new 
        Texture2D( _width, _height, TextureFormat.RGBAHalf, true );
        // Clamp stops lookups past the edge from wrapping to the opposite side.
        _opticalDepthTex.filterMode = FilterMode.Bilinear;
        _opticalDepthTex.wrapMode   = TextureWrapMode.Clamp;

        //set up for interop
        _pixels       = _opticalDepthTex.GetPixels();
		_pixelsHandle = GCHandle.Alloc( _pixels, GCHandleType.Pinned );

        _atmosphereFromSpace.SetTexture( "odtex", _opticalDepthTex ); 
        _atmosphereFromWithin.SetTexture( "odtex", _opticalDepthTex );
	}


    
	void OnDestroy()
	{
		_pixelsHandle.Free();
	}


	[DllImport("PE.Plugin")]

	public static extern void UpdateOpticalDepthTexture
	
		( System.IntPtr bits, 
		  int width, 
		  int height, 
		  int numSampleSpheresAlongTheRay,
		  float innerRadius,
		  float outerRadius,
		  float scaleHeight );
		  
		  
		  
		  
	void Update () 
	{
        float scaleHeightNow          = 
        	renderer.sharedMaterial.GetFloat( "fScaleDepth"  ); 
        	
		float outerRadiusNow          = 
        	renderer.sharedMaterial.GetFloat( "fOuterRadius"  );

		float innerRadiusNow          = 
        	renderer.sharedMaterial.GetFloat( "fInnerRadius"  ); 
        
        //update the texture only when values change
        if( _oldScaleDepth          != scaleHeightNow ||
        	_oldInnerRadius         != innerRadiusNow ||
        	_oldOuterRadius         != outerRadiusNow ||
        	_oldNumSampleSpheres    != _numSampleSpheres ) 
		{

            UpdateOpticalDepthTexture
            		( _pixelsHandle.AddrOfPinnedObject(), 
            		  _width, 
            		  _height, 
            		  _numSampleSpheres, 
            		  innerRadiusNow, 
            		  outerRadiusNow, 
					  scaleHeightNow );
					  
            _opticalDepthTex.SetPixels( _pixels );
            // Apply(true) uploads the pixels and regenerates the lower mip levels from them.
            _opticalDepthTex.Apply( true );

            print ( "Updating Optical Depth Texture" );

            byte[] bytes = _opticalDepthTex.EncodeToPNG();
            // In the editor dataPath is the project's Assets folder, so the PNG lands one level
            // above it.
            File.WriteAllBytes( Application.dataPath +
                                "/../OpticalDepthTexture.png", bytes);

            _oldScaleDepth = scaleHeightNow;
            _oldOuterRadius = outerRadiusNow;
            _oldInnerRadius = innerRadiusNow;
            _oldNumSampleSpheres = _numSampleSpheres;

            //update the other material as well
            Material targetMat = renderer.sharedMaterial == _atmosphereFromSpace ? 
            					 _atmosphereFromWithin : 
            					 _atmosphereFromSpace;

            targetMat.SetFloat( "fScaleDepth",    scaleHeightNow   );
            targetMat.SetFloat( "fOuterRadius",   outerRadiusNow   );
            targetMat.SetFloat( "fInnerRadius",   innerRadiusNow   );
        }
	}
	
}
