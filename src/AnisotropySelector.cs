/*
 * Keeps the anisotropic filtering level of every main texture under this object in step with
 * Shader.globalMaximumLOD. It does the work only in a frame where that global LOD differs from the
 * value last seen. Each LOD step of 100 maps to a fixed aniso level. QualityLevelSelector sets
 * these same LOD values when it changes quality.
 */
using UnityEngine;

public class AnisotropySelector : MonoBehaviour
{
    private int prevGlobalMaximumLOD;

    // Update is called once per frame
    void Update()
    {
        // prevGlobalMaximumLOD starts at 0, so the first frame applies the mapping unless the
        // global LOD is 0.
        if (Shader.globalMaximumLOD != prevGlobalMaximumLOD)
        {
            // get all renderers.
            Renderer[] rds = GetComponentsInChildren<Renderer>();

            foreach (var rd in rds)
            {
                foreach (var material in rd.materials)
                {
                    // Materials without a main texture have nothing to filter and are skipped.
                    if (material.mainTexture == null)
                    {
                        continue;
                    }

                    // Values not listed, such as 0 or 700, leave anisoLevel as it was; for example
                    // 300 gives level 2.
                    switch (Shader.globalMaximumLOD)
                    {
                        case 100:
                        case 200:
                            material.mainTexture.anisoLevel = 1;
                            break;
                        case 300:
                            material.mainTexture.anisoLevel = 2;
                            break;
                        case 400:
                            material.mainTexture.anisoLevel = 3;
                            break;
                        case 500:
                            material.mainTexture.anisoLevel = 4;
                            break;
                        case 600:
                            material.mainTexture.anisoLevel = 9;
                            break;
                    }
                }
            }

            prevGlobalMaximumLOD = Shader.globalMaximumLOD;
        }
    }
}
