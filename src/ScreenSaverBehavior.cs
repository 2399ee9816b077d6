/*
 * Acts as a screensaver exit: any mouse press or key press quits the application. Space first
 * opens findOutMoreURL through Process.Start. The app also quits when it is paused or resumed.
 */
using UnityEngine;
using System.Diagnostics; // for Process

public class ScreenSaverBehavior : MonoBehaviour
{
    public string findOutMoreURL = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {
        Event e = Event.current;

        switch (e.type)
        {
            case EventType.MouseDown:
            case EventType.KeyDown:
                {
                    // Mouse events have isKey false, so only the Space key opens the URL.
                    if (e.isKey == true && e.keyCode == KeyCode.Space)
                    {
                        Process.Start(findOutMoreURL);
                    }

                    Application.Quit();
                }
                break;
        }
    }

    /// <summary>
    /// The pause flag is ignored, so both pausing and resuming quit.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        Application.Quit();
    }
}
