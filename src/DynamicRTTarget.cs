/*
 * Gives this object's camera a fresh render texture sized to the monitor's current resolution, and
 * passes it to every SkyboxBackground so they show it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DynamicRTTarget : MonoBehaviour 
{
	void Awake()
	{
        // Unity also calls Reset when the component is added or reset in the inspector, so the
        // texture is rebuilt then as well.
        Reset();
    }
	void Start () 
	{
	    
	}
	
	void Update () 
	{
	    
	}


    void Reset()
    {
        if ( camera.targetTexture != null && camera.targetTexture.IsCreated() )
        {
            // Releasing the old texture first frees its GPU memory before the camera is pointed at
            // the new one.
            camera.targetTexture.Release();
        }
        
        RenderTexture rtTex;
        rtTex           = new RenderTexture( Screen.currentResolution.width,
                                             Screen.currentResolution.height,
                                             24 );
       
        rtTex.anisoLevel = 4;
        rtTex.name      = name + "_RT";
        // DontSave keeps this runtime texture out of the saved scene.
        rtTex.hideFlags = HideFlags.DontSave;

        if ( !rtTex.Create() )
        {
            Debug.LogError( "could not create render texture" );
        }
        else
        {
            Debug.Log( "render target has been created with resolution " + Screen.currentResolution.width +
                                                                     " x " + Screen.currentResolution.height ); 
        }

        camera.targetTexture = rtTex;

        // Hands the new texture on to the background that shows it.
        foreach ( SkyboxBackground background in FindObjectsOfType( typeof( SkyboxBackground ) ) )
            background.skyboxBackground = rtTex;

    }

}
