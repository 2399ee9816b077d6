/*
 * Swaps the renderer's shared material between the outside and inside atmosphere versions
 * depending on whether the main camera is beyond the outer radius. It then derives shader inputs
 * from that material's own parameters. Update runs the choice before the uniform pass, so the
 * derived values go into the material active this frame. Both passes do nothing without a main
 * camera.
 */
using UnityEngine;

// Runs in edit mode so that we can see our scattering changes while in edit mode.
[ExecuteInEditMode]
public class MaterialChooser : MonoBehaviour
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
        ChooseMaterial();

        UpdateUniforms();
    }

    void ChooseMaterial()
    {
        if (Camera.main != null)
        {
            Vector3 camPos = Camera.main.transform.position;

            Vector3 atmosphereCenter = transform.position;

            float dist = Vector3.Distance(camPos, atmosphereCenter);

            Material material = renderer.sharedMaterial;
            // The radius is read from whichever material is current, so both materials need a
            // matching fOuterRadius.
            float atmosphereRadius = material.GetFloat("fOuterRadius");

            // A camera exactly on the radius counts as inside.
            if (dist > atmosphereRadius)
            {
                if (renderer.sharedMaterial != atmosphereFromSpace)
                {
                    renderer.sharedMaterial = atmosphereFromSpace;
                }
            }
            else
            {
                if (renderer.sharedMaterial != atmosphereFromWithin)
                {
                    renderer.sharedMaterial = atmosphereFromWithin;
                }
            }
        }
        else
        {
            Debug.Log("no Main Camera in the scene!");
        }
    }

    /// <summary>
    /// Precomputes squares, the scale and the wavelength terms on the CPU so the shader reads them
    /// as ready-made inputs.
    /// </summary>
    private void UpdateUniforms()
    {
        if (Camera.main == null)
        {
            return;
        }

        Vector3 camPos = Camera.main.transform.position;
        float cameraHeight = (camPos - transform.position).magnitude;
        renderer.sharedMaterial.SetFloat("fCameraHeight2", cameraHeight * cameraHeight);

        float innerRadius = renderer.sharedMaterial.GetFloat("fInnerRadius");
        renderer.sharedMaterial.SetFloat("fInnerRadius2", innerRadius * innerRadius);

        float outerRadius = renderer.sharedMaterial.GetFloat("fOuterRadius");
        renderer.sharedMaterial.SetFloat("fOuterRadius2", outerRadius * outerRadius);

        // Inverse of the atmosphere's thickness; for example, an outer radius of 10.25 and an
        // inner one of 10 give 4.
        renderer.sharedMaterial.SetFloat("fScale", 1.0f / (outerRadius - innerRadius));

        float redWaveLength = renderer.sharedMaterial.GetFloat("redWaveLength");
        float greenWaveLength = renderer.sharedMaterial.GetFloat("greenWaveLength");
        float blueWaveLength = renderer.sharedMaterial.GetFloat("blueWaveLength");
        float waveLengthFactor = renderer.sharedMaterial.GetFloat("waveLengthFactor");

        // Each channel is 1 / wavelength^factor; for example, 0.65 with factor 4 gives 1 / 0.1785
        // ≈ 5.60.
        Vector4 v3InvWaveLength = new Vector4(1.0f / Mathf.Pow(redWaveLength, waveLengthFactor),
                                          1.0f / Mathf.Pow(greenWaveLength, waveLengthFactor),
                                          1.0f / Mathf.Pow(blueWaveLength, waveLengthFactor),
                                          0.0f); // will always be zero

        renderer.sharedMaterial.SetVector("v3InvWaveLength", v3InvWaveLength);

        float Kr = renderer.sharedMaterial.GetFloat("fKr");
        float Km = renderer.sharedMaterial.GetFloat("fKm");

        // Rayleigh and Mie coefficients are scaled by 4π before they are combined.
        float rayleigh = Kr * 4.0f * Mathf.PI;
        float mie = Km * 4.0f * Mathf.PI;

        Vector4 v3tPPcaConstPart = new Vector4(v3InvWaveLength.x * rayleigh,
                                              v3InvWaveLength.y * rayleigh,
                                              v3InvWaveLength.z * rayleigh,
                                              0.0f); // constant part of v3tPPcaSamplingDepth as in do_pp_atmsph.* API's of PPca

        // Adds the same Mie term to every channel, so each component is invWaveLength * Kr * 4π +
        // Km * 4π.
        v3tPPcaConstPart += new Vector4(mie, mie, mie, 0.0f);


        renderer.sharedMaterial.SetVector("v3tPPcaConstPart", v3tPPcaConstPart);
    }
}
