/*
 * Adjusts the quality level at run time from the smoothed frame time, up when frames are fast and
 * down when they are slow. It keeps Shader.globalMaximumLOD at 100 * (new level + 1), which
 * AnisotropySelector uses to pick filtering. After a change it waits adjustmentInterval before
 * checking again. Without a change it checks every frame.
 */
using UnityEngine;

public class QualityLevelSelector : MonoBehaviour
{
    public float adjustmentInterval = 3.0f;

    /// <summary>
    /// Frame rates are compared as frame times, so 35 fps is 1/35 ≈ 0.0286 s and 25 fps is 0.04 s.
    /// Between them nothing changes, which stops the level flipping back and forth.
    /// </summary>
    public float upperThreshold = 35.0f;  // diff fps thresholds.
    public float lowerThreshold = 25.0f;

    private float nextCheck = 0;
    // Use this for initialization
    void Start()
    {
        // Disabling here stops Update from ever running.
        if (StartUp.options.autoQuality == false)
            enabled = false;

        // The first check waits one second after start.
        nextCheck = Time.time + 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time >= nextCheck)
        {
            // Levels 0 to 2 can only rise, 3 and 4 can rise or fall, and 5 can only fall. Any
            // other level is left alone.
            switch (QualitySettings.GetQualityLevel())
            {
                case 0: // Beautiful
                    if (Time.smoothDeltaTime < 1.0 / upperThreshold)
                    {
                        // Passing true also applies the costly changes, such as anti-aliasing,
                        // when the level changes.
                        QualitySettings.IncreaseLevel(true);

                        Shader.globalMaximumLOD = 200;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("increasing quality to 1");
                    }
                    break;

                case 1: // Low
                    if (Time.smoothDeltaTime < 1.0 / upperThreshold)
                    {
                        QualitySettings.IncreaseLevel(true);

                        Shader.globalMaximumLOD = 300;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("increasing quality to 2");
                    }
                    break;

                case 2: // Med
                    if (Time.smoothDeltaTime < 1.0 / upperThreshold)
                    {
                        QualitySettings.IncreaseLevel(true);

                        Shader.globalMaximumLOD = 400;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("increasing quality to 3");
                    }
                    break;

                case 3: // Good
                    if (Time.smoothDeltaTime < 1.0 / upperThreshold)
                    {
                        QualitySettings.IncreaseLevel(true);

                        Shader.globalMaximumLOD = 500;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("increasing quality to 4");

                    }
                    else if (Time.smoothDeltaTime > 1.0 / lowerThreshold)
                    {
                        QualitySettings.DecreaseLevel(true);

                        Shader.globalMaximumLOD = 300;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("decreasing quality to 2");
                    }
                    break;

                case 4: // Ultra
                    if (Time.smoothDeltaTime < 1.0 / upperThreshold)
                    {
                        QualitySettings.IncreaseLevel(true);

                        Shader.globalMaximumLOD = 600;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("increasing quality to 5");

                    }
                    else if (Time.smoothDeltaTime > 1.0 / lowerThreshold)
                    {
                        QualitySettings.DecreaseLevel(true);

                        Shader.globalMaximumLOD = 400;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("decreasing quality to 3");
                    }
                    break;

                case 5: // Cinematic
                    if (Time.smoothDeltaTime > 1.0 / lowerThreshold)
                    {
                        QualitySettings.DecreaseLevel(true);

                        Shader.globalMaximumLOD = 500;
                        nextCheck = Time.time + adjustmentInterval;
                        Debug.Log("decreasing quality to 4");
                    }
                    break;
            }
        }
    }
}
