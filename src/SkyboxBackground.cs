/*
 * Replaces the camera's rendered image with the skyboxBackground texture, ignoring source.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkyboxBackground : MonoBehaviour 
{
	public RenderTexture skyboxBackground;
	
	void OnRenderImage( RenderTexture source, RenderTexture destination )
	{
		Graphics.Blit( skyboxBackground, destination );
	}
}
