/*
 * Holds the startup settings and applies them in the first scene. StartUp.Start hides the cursor,
 * fills the static Options from the command line, and applies quality, shader LOD, vsync and
 * resolution. It then loads the "Game" scene. The static options object outlives the scene change,
 * so later scripts such as TrialOnly can read it.
 */
using System;
using UnityEngine;

public class Options
{
    public  int     quality         = 5;
    public  bool    autoQuality     = true;
    /// <summary>
    /// Read when the Options object is created, which for StartUp.options happens when StartUp's
    /// static fields initialize.
    /// </summary>
    public  int     horzRes         = Screen.width;
    public  int     vertRes         = Screen.height;
    public  bool    vertSync        = true;
    /// <summary>
    /// Stays true unless a product code and a key are both given and pass the check.
    /// </summary>
    public  bool    trial           = true;
    public  int     movieIndex      = -1;

    public  bool    enableSoundFX;
    public  float   soundVolume;

    public  bool    displayFrameRate;
    public  bool    displayTime;
}


public class StartUp : MonoBehaviour 
{
	public static Options options = new Options();
	
	public void Start()
	{
        Screen.showCursor = false;

		ProcessCommandLineArgs( ref options );

		ApplyCmdOptions( ref options );

		Application.LoadLevel("Game");
	}

	
	void ProcessCommandLineArgs( ref Options options )
	{
		System.String productCode = null;
		System.String productKey = null;
		
		// Logs the command line with any /p: value replaced by asterisks, so the key is not
		// written to the log.
		Debug.Log( string.Format( "Command Line: {0}", 
				   string.Join(" ", Array.ConvertAll( System.Environment.GetCommandLineArgs(),
				                                      a => a.StartsWith( "/p:" ) ? "/p:***" : a ) ) ) );
		
		string[] argv = System.Environment.GetCommandLineArgs();
		
		
        foreach ( string s in argv ) 
        {

            // Each argument is split at colons and only the first two parts are used; "/q:4" gives
            // switch "/q" and value "4". Arguments that match no case, including the executable
            // path, are ignored.
            string[] results = s.Split( ':' );

            switch ( results[ 0 ] )
            {
                case "/r":

                    // "/r:1280x720" sets 1280 by 720 and "/r:desktop" keeps the current screen
                    // size. "/r:1280" has no second part, so the height falls back to
                    // Screen.height.
                    string[] resn = results[ 1 ].Split( 'x' );

                    if ( resn[ 0 ] == "desktop" )
                    {
                        options.horzRes = Screen.width;
                        options.vertRes = Screen.height;
                    }
                    else
                    {
                        if ( !Int32.TryParse( resn[ 0 ], out options.horzRes ) )                 
                            { Debug.LogWarning( "failed to determine horizontal resolution component; defaulting to Screen.width;" ); options.horzRes = Screen.width; }
                        if ( resn.Length < 2 || !Int32.TryParse( resn[ 1 ], out options.vertRes ) )
                            { Debug.LogWarning( "failed to determine vertical resolution component; defaulting to Screen.height;" ); options.vertRes = Screen.height; }
                    }
                    break;
                    

                case "/v":

                    // Only the exact value "on" turns vsync on; any other value turns it off.
                    if ( results[ 1 ] == "on" )
                        options.vertSync = true;
                    else
                        options.vertSync = false;

                    break;
               

                case "/q":

                    // A failed TryParse leaves 0 in quality, so the fallback of 3 is assigned
                    // explicitly.
                    if ( !Int32.TryParse( results[ 1 ], out options.quality ) ) { options.quality = 3; Debug.LogWarning( "failed to determine quality; defaulting to Good;" ); }
                    break;


                case "/a":
                    
                    // /a enables sound even if the volume part does not parse; the volume then
                    // falls back to 0.5.
                    options.enableSoundFX = true;
                    if ( !Single.TryParse( results[ 1 ], out options.soundVolume ) ) { options.soundVolume = 0.5f; Debug.LogWarning( "failed to determine sound volume; defaulting to 50%;" ); }
                    break;
                

                case "/f":

                    options.displayFrameRate = true;
                    break;
                

                case "/t":

                    options.displayTime = true;
                    break;
              

                case "/u":

                    productCode = results[ 1 ];
                    break;
               

                case "/p":

                    productKey = results[ 1 ];
                    break;

                case "/m":

                    if(!Int32.TryParse(results[1],out options.movieIndex)) { options.movieIndex = -1; Debug.LogWarning( "failed to determine movie index; selecting randomly;" ); }
                    break;

                case "/j":

                     if ( results[ 1 ] == "on" )
                        options.autoQuality = true;
                    else
                        options.autoQuality = false;

                    break;
                 
            }
           
        }
		
		
		
		//product key evaluation
		SeltaNex.PlanetEarth.ProductKeyGenerator kg;
		
		// With only one of /u and /p given, the check is skipped and trial mode stays on.
		if ( productCode != null && productKey != null ) 
		{
			kg = new SeltaNex.PlanetEarth.ProductKeyGenerator();
			options.trial = !kg.Check( productCode, productKey );
		}
		
		if ( options.trial )
			Debug.Log( "running in trial mode" );
		else
			Debug.Log( "running in full mode" );
	}


	void ApplyCmdOptions( ref Options options )
	{
		QualitySettings.SetQualityLevel( options.quality );
        
        //set global shader LOD
        switch ( options.quality )
        {
            // Each level from 0 to 5 maps to 100 × (level + 1), so quality 5 gives 600, which is
            // the level LensFlaresEffect needs by default. Other values leave the LOD unchanged.
            case 0: Shader.globalMaximumLOD = 100; break;
            case 1: Shader.globalMaximumLOD = 200; break;
            case 2: Shader.globalMaximumLOD = 300; break;
            case 3: Shader.globalMaximumLOD = 400; break;
            case 4: Shader.globalMaximumLOD = 500; break;
            case 5: Shader.globalMaximumLOD = 600; break;
        }
		

		QualitySettings.vSyncCount = options.vertSync ? 1 : 0;

		Screen.SetResolution( options.horzRes, 
							  options.vertRes, 
							  true );
	}
}
