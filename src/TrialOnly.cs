/*
 * Hides target outside trial mode, and keeps its main texture's mip bias at -2 so that more
 * detailed mip levels are sampled.
 */
using UnityEngine;


public class TrialOnly : MonoBehaviour 
{
	public GameObject target;
	
	void Start () 
	{
		if ( !StartUp.options.trial )
		{
			target.active = false;
		}
		
		
		Renderer r = target.renderer;
		if ( r != null )
		{
			r.sharedMaterial.mainTexture.mipMapBias = -2.0f;
		}
		
	}
	
	
	void Update () 
	{
		
		Renderer r = target.renderer;
		if ( r != null )
		{
			r.sharedMaterial.mainTexture.mipMapBias = -2.0f;
		}
		
	}
	
}
