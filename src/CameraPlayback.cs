/*
 * Drives the attract-mode playback of named camera animation clips. Awake builds the play order
 * from startup options: a fixed trial list, all clips from a chosen index, or a shuffled list. It
 * also stops the camera, Earth, Moon and sunlight animations. Start plays the current clip. Update
 * moves to the next clip whenever the camera animation stops, starting the same-named clip on the
 * tagged objects. In benchmark mode it instead samples average FPS per interval while the clip
 * plays, then writes a log and quits when it ends. Each frame it also picks a tonemapper from the
 * quality level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class CameraPlayback : MonoBehaviour
{
    private Animation _cameraAnimation = null;
    private Animation _earthAnimation = null;
    private Animation _moonAnimation = null;
    private Animation _sunLightAnimation = null;

    public float _playbackSpeed = 1.0f;
    /// <summary>
    /// Index into _animations; -1 means the camera has no clips and nothing is played.
    /// </summary>
    public int _currentlyPlayingAnimation = 0;
    private List<String> _animations = new List<String>();
    public Boolean _randomizePlayback = true;

    public Boolean _benchmarkMode = false;

    private float accum = 0f;  // FPS accumulated over the interval
	private int frames = 0; 	// Frames drawn over the interval
	private float timeleft;  	// Left time for current interval
	public float updateInterval = 1f ;
    /// <summary>
    /// Created only in benchmark mode; each entry is one interval's average FPS.
    /// </summary>
    private List<Double> fpsStat = null;
    /// <summary>
    /// Set after the benchmark log is written so it is written only once.
    /// </summary>
    private Boolean _stopped = false;

    private Tonemapping _tonemapper = null;

    private void Awake()
    {
        _cameraAnimation = Camera.main.animation;
        _cameraAnimation.animatePhysics = false;

        if (_cameraAnimation.GetClipCount() > 0)
        {
            if (StartUp.options.trial == false)
            {
                List<String> allAnimations = new List<String>();

                foreach (AnimationState state in _cameraAnimation)
                {
                    allAnimations.Add(state.name);
                }

                // A movieIndex of -1 asks for shuffled order; any other value keeps clip order and
                // starts at that index.
                if (StartUp.options.movieIndex == -1)
                {
                    _animations = RandomizeAnimations(allAnimations);
                }
                else
                {
                    _animations = allAnimations;
                    _currentlyPlayingAnimation = StartUp.options.movieIndex;
                }
            }
            else // trial version always start from these.
            {
                _animations.Add("FlyAround");
                _animations.Add("Greenland");

                _animations.Add("Moon2");
            }
        }
        else
        {
            // Makes Start skip playback; Update then does nothing either, as _animations stays
            // empty.
            _currentlyPlayingAnimation = -1;
        }

        _cameraAnimation.Stop();

        var earthGO = GameObject.FindWithTag("Earth");

        if (earthGO != null)
        {
            _earthAnimation = earthGO.animation;
            _earthAnimation.Stop();
        }

        var moonGO = GameObject.FindWithTag("Moon");

        if (moonGO != null)
        {
            _moonAnimation = moonGO.animation;
            _moonAnimation.Stop();
        }

        var sunLightGO = GameObject.FindWithTag("SunLight");

        if (sunLightGO != null)
        {
            _sunLightAnimation = sunLightGO.animation;
            _sunLightAnimation.Stop();
        }

		if( _benchmarkMode ) {
      
            fpsStat = new List<Double>();
            timeleft = updateInterval;
		}

        if (StartUp.options.enableSoundFX == true)
        {
            audio.enabled = true;
            audio.volume = StartUp.options.soundVolume;
            audio.Play();
        }
        else
        {
            audio.enabled = false;
        }

        _tonemapper = GetComponent<Tonemapping>();
    }

    private void Update()
    {
        SelectTonemappingOperator();
	
        // The playing clip has ended, so the next step is either finishing the benchmark or
        // advancing the playlist.
        if (_cameraAnimation.isPlaying == false && _stopped == false )
        {
			if( _benchmarkMode ) {
                DirectoryInfo current = Directory.GetParent(Application.dataPath);

                // One log per starting clip index, written next to the data folder.
                String fileName = "PerformanceLog_" + _currentlyPlayingAnimation + ".log";

                using (StreamWriter sw = File.CreateText(Path.Combine(current.ToString(), fileName)))
                {
                    sw.WriteLine("second\tfps");

                    int second = 1;

                    foreach (Double fps in fpsStat)
                    {
                        sw.WriteLine("{0}\t{1}", second++, fps);
                    }

                    sw.Close();
                }

				Application.Quit();

                // Application.Quit does nothing in the editor, so this flag stops the log being
                // rewritten every frame.
                _stopped = true;
			} else if (_animations.Count > 0) {

            // Wraps around; with 3 clips, index 2 goes to 0.
            _currentlyPlayingAnimation = (_currentlyPlayingAnimation + 1) % _animations.Count;
            PlayCurrentAnimations();
			}
        }
		else
		{
			if( _benchmarkMode ) {
				timeleft -= Time.deltaTime;
				// Adds each frame's FPS scaled by timeScale; for example, frames of 0.02 s add 50
				// each, and accum / frames gives the interval's average.
				accum += Time.timeScale/Time.deltaTime;
				++frames;
        
				// Interval ended - store the value and start new interval
				if( timeleft <= 0.0 ) {
					float fps = accum/frames;
                    fpsStat.Add(fps);
            
					timeleft = updateInterval;
					accum = 0f;
					frames = 0;
				}
			}
		}
    }

    protected void SelectTonemappingOperator()
    {
        if (_tonemapper != null)
        {
            // Levels 0 and 1 use the simple operator and 2 to 5 the adaptive one; any other level
            // leaves the type unchanged.
            if (QualitySettings.GetQualityLevel() == 0 ||
                QualitySettings.GetQualityLevel() == 1)
            {
                _tonemapper.type = Tonemapping.TonemapperType.SimpleReinhard;  
            }
            else if (QualitySettings.GetQualityLevel() == 2 ||
                     QualitySettings.GetQualityLevel() == 3 ||
                     QualitySettings.GetQualityLevel() == 4 ||
                     QualitySettings.GetQualityLevel() == 5)
            {
                _tonemapper.type = Tonemapping.TonemapperType.AdaptiveReinhard;
            }
        }
    }

    /// <summary>
    /// Returns the input unchanged when shuffling is off. Otherwise it draws random indices,
    /// rejecting names already taken, until every name has been placed once, which yields a
    /// permutation.
    /// </summary>
    private List<String> RandomizeAnimations(List<String> anims)
    {
        if (_randomizePlayback == false)
        {
            return anims;
        }

        var randomizer = new System.Random();

        List<String> shuffledStrings = new List<String>();

        for (var i = 0; i < anims.Count; ++i)
        {
            int foundNum;
            do
            {
                foundNum = randomizer.Next(anims.Count);
            } while (shuffledStrings.FindIndex(entry => entry == anims[foundNum]) != -1);

            shuffledStrings.Add(anims[foundNum]);
        }

        return shuffledStrings;
    }

    /// <summary>
    /// The camera clip is read without a null check, so every name in _animations must be a camera
    /// clip. Each of the other objects plays it only if it has a clip of the same name.
    /// </summary>
    private void PlayCurrentAnimations()
    {
        var name = _animations[_currentlyPlayingAnimation];

        _cameraAnimation[name].speed = _playbackSpeed;
        _cameraAnimation.Play(name);

        if (_earthAnimation != null && _earthAnimation[name] != null)
        {
            _earthAnimation[name].speed = _playbackSpeed;
            _earthAnimation.Play(name);
        }

        if (_moonAnimation != null && _moonAnimation[name] != null)
        {
            _moonAnimation[name].speed = _playbackSpeed;
            _moonAnimation.Play(name);
        }

        if (_sunLightAnimation != null && _sunLightAnimation[name] != null)
        {
            _sunLightAnimation[name].speed = _playbackSpeed;
            _sunLightAnimation.Play(name);
        }
    }

    // Use this for initialization
    private void Start()
    {
        if (_currentlyPlayingAnimation != -1)
        {
            PlayCurrentAnimations();
        }
    }

    private void Reset()
    { }
}
