/*
 * Moves this object to myCamera's position every frame, leaving its rotation unchanged.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SkyboxSynchronizer : MonoBehaviour 
{
	public Camera myCamera;
	
	void Start () 
	{
	    
	}
	

	void Update () 
	{
        transform.position = myCamera.transform.position;   
	}
}
