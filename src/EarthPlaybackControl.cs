/*
 * Sets every animation state on this object to normal playback speed at start.
 */
using UnityEngine;

public class EarthPlaybackControl : MonoBehaviour 
{
	void Start () 	
	{
        foreach ( AnimationState state in animation )
        {
            state.speed = 1.0f;
        }
	}
	
	void Update () 
    {
	
	}

}
