using UnityEngine;

/// Attach this to any object to make a frames/second indicator.
///
/// It calculates frames/second over each updateInterval,
/// so the display does not keep changing wildly.
///
/// It is also fairly accurate at very low FPS counts (<10).
/// We do this not by simply counting frames per interval, but
/// by accumulating FPS for each frame. This way we end up with
/// correct overall FPS even if the interval renders something like
/// 5.5 frames.

public class HUDFPS : MonoBehaviour
{
    private int frames = 0; 	// Frames drawn over the interval
    private float accum = 0f;  // FPS accumulated over the interval
    private float timeleft;  	// Left time for current interval
    public float updateInterval = 0.5f;
    public GUIStyle style = new GUIStyle();

    void Start()
    {
        // Without a GUIText, or with frame-rate display off, the component disables itself and
        // Update never runs.
        if (!guiText)
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        if (StartUp.options.displayFrameRate == false)
        {
            guiText.enabled = false;
            enabled = false;
            return;
        }
        timeleft = updateInterval;
        guiText.text = string.Empty;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            System.String format = System.String.Format("{0:F2} FPS", fps);
            guiText.text = format;
            // Below 10 fps shows red, 10 up to 30 yellow, 30 and above green.
            if (fps < 10)
                guiText.material.color = Color.red;
            else if (fps < 30)
                guiText.material.color = Color.yellow;
            else
                guiText.material.color = Color.green;
            timeleft = updateInterval;
            accum = 0f;
            frames = 0;


            GUIContent content = new GUIContent();
            content.text = format;
            Vector2 textBoundary = style.CalcSize(content);
            // Measured with style, not the GUIText font. E.g. a 1280x720 screen and a 100x20 label
            // give (-570, 350).
            Vector2 pixelPos = new Vector2(-(Screen.width - textBoundary.x) / 2.0f + 20.0f,
                                          (Screen.height - textBoundary.y) / 2.0f);

            guiText.pixelOffset = pixelPos;
        }
    }
}
