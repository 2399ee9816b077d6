/*
 * Draws lens flares as screen-space quads after the camera renders. OnPostRender projects the
 * light source to normalized device coordinates and gets blockage factors from two
 * SunAttenuationCalculator instances. When the light is inside the view volume and neither factor
 * is zero, it draws one quad per non-null material. Each quad sits on the line through the screen
 * center and the light, placed and sized by the matching parameters and scale entries.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;

[ExecuteInEditMode]
[RequireComponent( typeof( Camera ) )]
public class LensFlaresEffect  : MonoBehaviour 
{

    public Vector3              lightSourcePosition;
    public List<Material>       materials       = new List<Material>();
    /// <summary>
    /// Indexed by a material's position in materials, as scale is, so each array needs at least one
    /// entry per material.
    /// </summary>
    public float[]              parameters      = { -0.7f, -0.68f, -0.6f, -0.39999998f, -0.100000024f, 
                                                    0.13f, 0.25f,  0.3f,   0.4f,  0.5f,
                                                    0.3f,0.1f };

    public float[]              scale           = {  0.2f, 0.45f,  0.25f,  0.2f,  0.2f, 
                                                    0.35f, 1.0f,   0.2f,   0.3f,  3.0f,
                                                    3.0f, 1.0f };

    /// <summary>
    /// Compared with Shader.globalMaximumLOD; at the default 600, the flares draw only when that
    /// limit is 600 or more.
    /// </summary>
    public float                LOD  = 600;

	void Awake () {}
	void Start () {}
	void Update () {}
    
	
	void OnPostRender()
	{ 
        if ( LOD > Shader.globalMaximumLOD )
            return;

        if ( materials.Count == 0 )
        {
            Debug.LogError( "Please assign flare materials in the inspector" );
            return;
        }

        //calculate sun's screen position
	    Vector4 screenPos  =   camera.projectionMatrix   *
                               GL.modelview              *
                               new Vector4( lightSourcePosition.x,
                     			lightSourcePosition.y,
                     			lightSourcePosition.z,
                     			1.0f );


    	// Perspective divide from clip space to normalized device coordinates. Afterwards w is 1,
    	// so clipBound below is 1 and the test keeps x, y and z within [-1, 1].
    	screenPos.x /= screenPos.w;
    	screenPos.y /= screenPos.w;
    	screenPos.z /= screenPos.w;
    	screenPos.w = screenPos.w / screenPos.w;
    

        //calculate the sun's attenuation due to Earth and Moon's blockage
        var earth = new SunAttenuationCalculator( lightSourcePosition, camera, Vector3.zero, 6.8f, 6.374f );
        var earthBlockage = earth.CalcPlanetBlockageFactor();

        var moon = new SunAttenuationCalculator( lightSourcePosition, 
                                                 camera, 
                                                 new Vector3(-350.0f,0,0), 
                                                 1.837f,
                                                 1.737f );
                                    
    	var moonBlockage = moon.CalcPlanetBlockageFactor();



    	//the condition below determines if the sun is in the guard-band
    	float clipBound = Mathf.Abs( screenPos.w );
    	if ( Mathf.Abs( screenPos.x ) <= clipBound && 
    		 Mathf.Abs( screenPos.y ) <= clipBound && 
    		 Mathf.Abs( screenPos.z ) <= clipBound &&
             (earthBlockage > 0.0) && (moonBlockage > 0.0) )
    	{

            // Counts every slot, null ones included, so each material keeps its own entries in
            // parameters and scale.
            int i = 0;
    		foreach ( Material mat in materials )
    		{
    			Vector2 sunVector = new Vector2( -screenPos.x, screenPos.y );

    			if ( mat != null )
    			{
    				//this should be the screen attenuation factor multiplied into the main camera 
    				mat.SetFloat( "transparencyFactor", camera.transform.position.magnitude > 10.0f ?  
                                                    	 Mathf.Min( earthBlockage * moonBlockage, 1.0f ) : 1.0f );

    				if ( i == 10 )
    					mat.SetVector( "sunVector", sunVector );
    				else if ( i == 11 )
    					mat.SetVector( "sunVector", -sunVector );

    				// The pass takes the values set above, so it is set after them.
    				mat.SetPass( 0 );

    				// The flare sits at a multiple of sunVector: parameters[0] = -0.7 puts it 0.7
    				// of the way out on the side opposite the light, while positive entries stay
    				// on the light's side.
    				Vector2 flarePosition = sunVector * parameters[ i ];
    				// a and b are opposite corners of a square, with x divided by the aspect to
    				// keep it square. For example, scale 1.0 at 16:9 gives half-sizes of 0.1125
    				// across and 0.2 up.
    				Vector2 a = flarePosition + new Vector2(-0.2f/camera.aspect,0.2f) * scale[i];
    				Vector2 b = flarePosition + new Vector2( 0.2f/camera.aspect,-0.2f) * scale[i];

    				GL.PushMatrix();
    				GL.LoadIdentity();
    				// Identity matrices make the vertex positions plain normalized device
    				// coordinates, so the quad lands where sunVector points.
    				GL.LoadProjectionMatrix( Matrix4x4.identity );
    				
    				GL.Begin( GL.QUADS );
    					GL.TexCoord2( -1,-1 );
    						GL.Vertex3( a.x, b.y, 0 );
                            GL.TexCoord2( 1,-1 );
    						GL.Vertex( b );
                            GL.TexCoord2( 1,1 );
    						GL.Vertex3( b.x, a.y, 0 );
                            GL.TexCoord2( -1,1 );
    						GL.Vertex( a );
    				GL.End();

                    GL.PopMatrix();
    			}
                i++;
    		}
		}
	}
}
