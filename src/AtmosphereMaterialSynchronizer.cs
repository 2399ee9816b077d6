using UnityEngine;

// Runs in edit mode so that we can see our scattering changes while in edit mode.
[ExecuteInEditMode]
public class AtmosphereMaterialSynchronizer : MonoBehaviour
{
    public Material atmosphereFromSpace; // Material of the atmosphere you see when outside the planet.
    public Material atmosphereFromWithin;// Material of the atmosphere you see when inside the planet.

    // Use this for initialization
    void Awake()
    {
        if (atmosphereFromSpace == null)
        {
            Debug.LogError("Atmosphere From Space material has not been assigned");
        }

        if (atmosphereFromWithin == null)
        {
            Debug.LogError("Atmosphere From Within material has not been assigned");
        }

    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame, even in edit mode, copies the scattering floats from the material the
        // renderer uses to its counterpart. Because these are shared materials, every renderer
        // using them sees the change.
        Material atmosphere = renderer.sharedMaterial;

        // Any material other than atmosphereFromSpace is treated as the within one, so
        // atmosphereFromSpace receives the copy.
        Material peer = atmosphere == atmosphereFromSpace ? atmosphereFromWithin : atmosphereFromSpace;

        // Copy scattering params of the current atmosphere material to its peer.
        string[] keywords = new string[]
        {
            "fKm",
            "fKr",
            "fESun",
            "g",
            "r",
            "redWaveLength",
            "greenWaveLength",
            "blueWaveLength",
            "waveLengthFactor"
        };

        foreach (string keyword in keywords)
        {
            // Each name must be a float property present in both materials.
            peer.SetFloat(keyword, atmosphere.GetFloat(keyword));
        }
    }
}
