/*
 * Builds small scenes through EngineTest's helpers, each holding one or two of the game's scripts
 * together with the objects they act on, then runs frames with chosen time steps and checks the
 * values pushed into materials, textures, quality settings and transforms. Fields changed between
 * frames check that values are pushed again later, not only once at the start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5, 6, 9, 14 to 19: the scripts on objects as a scene holds them.</summary>
public class SynchronizerTests : EngineTest
{
    [Fact]
    public void AutoQualityRisesWhenFramesAreFastAndFallsWhenSlow()
    {
        QualitySettings.SetQualityLevel(2);
        Scene("Camera", go => go.AddComponent<QualityLevelSelector>());

        // 120 frames of 10 ms, or 100 FPS, raise the level by one, to 3 with LOD 400; 40 frames of
        // 100 ms, or 10 FPS, bring it back to 2 with LOD 300.
        Frames(120, 0.01f);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(400, Shader.globalMaximumLOD);

        Frames(40, 0.1f);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(300, Shader.globalMaximumLOD);
    }

    [Fact]
    public void AutoQualityOffKeepsTheLevel()
    {
        // With the option off, the same fast frames leave level 2 untouched.
        StartUp.options.autoQuality = false;
        QualitySettings.SetQualityLevel(2);
        Scene("Camera", go => go.AddComponent<QualityLevelSelector>());

        Frames(120, 0.01f);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void AnisotropyFollowsTheShaderLOD()
    {
        GameObject earth = Scene("Earth", go => go.AddComponent<AnisotropySelector>());
        // A child with no main texture sits beside a textured patch, so the selector meets a null
        // texture.
        WithMaterial("Untextured", earth).renderer.sharedMaterial.mainTexture = null;
        GameObject patch = WithMaterial("Patch", earth);

        // The same texture is checked after each change, so the LOD is read every frame: 600 gives
        // anisotropy 9 and 300 gives 2.
        Shader.globalMaximumLOD = 600;
        Frames(1);
        Assert.Equal(9, patch.renderer.sharedMaterial.mainTexture.anisoLevel);
        Shader.globalMaximumLOD = 300;
        Frames(1);
        Assert.Equal(2, patch.renderer.sharedMaterial.mainTexture.anisoLevel);
    }

    [Fact]
    public void TrialNoticeStaysShownWithSharperMips()
    {
        GameObject notice = WithMaterial("TrialNotice");
        Scene("Trial", go => go.AddComponent<TrialOnly>().target = notice);

        Frames(2);
        Assert.True(notice.active);
        Assert.Equal(-2f, notice.renderer.sharedMaterial.mainTexture.mipMapBias);
    }

    [Fact]
    public void EarthPatchesGetTheSurfaceValuesAndChanges()
    {
        // The patches are neither children of Earth nor handed to the script, which must find them
        // by itself.
        GameObject north = WithMaterial("Earth_NPatch13");
        GameObject south = WithMaterial("Earth_SPatch50");
        EarthSurfaceMaterialSynchronizer sync = null;
        Scene("Earth", go => sync = go.AddComponent<EarthSurfaceMaterialSynchronizer>());

        Frames(1);
        foreach (GameObject patch in new[] { north, south })
        {
            Assert.Equal(148f, patch.renderer.sharedMaterial.GetFloat("_LDR2HDRScale"));
            Assert.Equal(0.5f, patch.renderer.sharedMaterial.GetFloat("_WaterSurfaceIntensityLowerThreshold"));
            Assert.Equal(2, patch.renderer.sharedMaterial.mainTexture.anisoLevel);
        }
        // _specularHighlightSharpness is expected on the material as _SpecularSharpness.
        sync._HDRShift = 0.25f;
        sync._specularHighlightSharpness = 4f;
        Frames(1);
        Assert.Equal(0.25f, south.renderer.sharedMaterial.GetFloat("_HDRShift"));
        Assert.Equal(4f, north.renderer.sharedMaterial.GetFloat("_SpecularSharpness"));
    }

    [Fact]
    public void CloudChildrenGetTheValuesWithTransparencyClamped()
    {
        CloudMaterialPropSynchronizer sync = null;
        GameObject clouds = Scene("Clouds", go =>
        {
            sync = go.AddComponent<CloudMaterialPropSynchronizer>();
            sync.transparencyFactor = 1.5f;
            // Of the four children only the three named NH and SH are expected, in child order;
            // XX1 keeps an _AlphaFactor of 0.
            foreach (string name in new[] { "NH1", "NH4", "SH2", "XX1" }) WithMaterial(name, go);
        });

        Frames(1);
        Assert.Equal(new[] { "NH1", "NH4", "SH2" }, sync._children.Select(c => c.name));
        Material sh2 = clouds.transform.Find("SH2").gameObject.renderer.sharedMaterial;
        // A factor of 1.5 is clamped to 1.
        Assert.Equal(1f, sh2.GetFloat("_Transparency"));
        Assert.Equal(2f, sh2.GetFloat("_npFactor"));
        sync.alphaFactor = 0.5f;
        Frames(1);
        Assert.Equal(0.5f, sh2.GetFloat("_AlphaFactor"));
        Assert.Equal(0f, clouds.transform.Find("XX1").gameObject.renderer.sharedMaterial.GetFloat("_AlphaFactor"));
    }

    [Fact]
    public void HDRValuesArePushedClampedIntoRange()
    {
        GameObject moonSurface = WithMaterial("MoonSurface");
        GameObject stars = WithMaterial("Stars");
        HDRMaterialSynchronizer hdr = null;
        SynchMaterialProps props = null;
        Scene("Moon", go =>
        {
            hdr = go.AddComponent<HDRMaterialSynchronizer>();
            hdr._children.Add(moonSurface);
            props = go.AddComponent<SynchMaterialProps>();
            props._children.Add(stars);
        });

        Frames(1);
        Assert.Equal(1000f, moonSurface.renderer.sharedMaterial.GetFloat("_LDR2HDRScale"));
        Assert.Equal(1f, stars.renderer.sharedMaterial.GetFloat("_npFactor"));
        // Out-of-range inputs are expected to be clamped: a scale of 5000 to 3000, a shift of -3
        // to -1, a factor of 10 to 3 and a scale of 0 to 0.1.
        hdr._LDR2HDRScale = 5000f;
        hdr._HDRShift = -3f;
        props._normalProlongationFactor = 10f;
        props._LDR2HDRScale = 0f;
        Frames(1);
        Assert.Equal(3000f, moonSurface.renderer.sharedMaterial.GetFloat("_LDR2HDRScale"));
        Assert.Equal(-1f, moonSurface.renderer.sharedMaterial.GetFloat("_HDRShift"));
        Assert.Equal(3f, stars.renderer.sharedMaterial.GetFloat("_npFactor"));
        Assert.Equal(0.1f, stars.renderer.sharedMaterial.GetFloat("_LDR2HDRScale"));
        // SynchMaterialProps also writes the clamped value back into its own field.
        Assert.Equal(3f, props._normalProlongationFactor);
    }

    [Fact]
    public void BillboardFacesTheCamera()
    {
        GameObject camera = Scene("Main Camera", go => go.AddComponent<Camera>(), "MainCamera");
        // The camera looks along (1, 0.5, 2); the billboard must match both its forward and up
        // axes and stay unparented.
        camera.transform.rotation = Quaternion.LookRotation(new Vector3(1f, 0.5f, 2f), Vector3.up);
        GameObject sun = Scene("Sun", go => go.AddComponent<CameraFacingBillboard>());

        Frames(1);
        Vector3 facing = sun.transform.rotation * Vector3.forward;
        Vector3 looking = camera.transform.rotation * Vector3.forward;
        // A dot product of 1 between unit vectors means they point the same way.
        Assert.Equal(1f, Vector3.Dot(facing, looking), 4);
        Assert.Equal(1f, Vector3.Dot(sun.transform.rotation * Vector3.up, camera.transform.rotation * Vector3.up), 4);
        Assert.Null(sun.transform.parent);
    }

    [Fact]
    public void SkyboxFollowsTheCameraIntoAScreenSizedTextureThatIsShown()
    {
        // The resolution is set before loading, so the new target is expected at 800 x 600 and not
        // at the 1920 x 1080 desktop size.
        Screen.SetResolution(800, 600, true);
        // A created 16 x 16 texture is assigned first; after one frame it must be released and
        // replaced.
        var old = new RenderTexture(16, 16, 24);
        old.Create();
        GameObject main = null, skybox = null;
        Player.LoadScene(() =>
        {
            main = new GameObject("Main Camera") { tag = "MainCamera" };
            main.AddComponent<SkyboxBackground>();
            skybox = new GameObject("Skybox");
            skybox.AddComponent<Camera>().targetTexture = old;
            skybox.AddComponent<DynamicRTTarget>();
            skybox.AddComponent<SkyboxSynchronizer>().myCamera = main.AddComponent<Camera>();
        });
        // Read right after loading, this is already the replacement, which must then be created,
        // named Skybox_RT and shown through Graphics.screen.
        RenderTexture target = skybox.GetComponent<Camera>().targetTexture;
        main.transform.position = new Vector3(3f, 4f, 5f);
        // The main camera looks straight up; the skybox must copy its position but keep the
        // identity rotation.
        main.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.forward);

        Frames(1);
        Assert.False(old.IsCreated());
        Assert.True(target.IsCreated());
        Assert.Equal((800, 600, "Skybox_RT"), (target.width, target.height, target.name));
        Assert.Equal(main.transform.position, skybox.transform.position);
        Assert.Equal(Quaternion.identity, skybox.transform.rotation);
        Assert.Same(target, Graphics.screen);
    }

    [Fact]
    public void EarthClipsPlayAtNormalSpeed()
    {
        GameObject earth = Scene("Earth", go =>
        {
            Animation animation = go.AddComponent<Animation>();
            animation.AddClip(new AnimationClip { length = 2f }, "FlyAround");
            animation.AddClip(new AnimationClip { length = 2f }, "Moon2");
            // Moon2 starts at a quarter of normal speed; after one frame every state must run at
            // speed 1.
            animation["Moon2"].speed = 0.25f;
            go.AddComponent<EarthPlaybackControl>();
        });

        Frames(1);
        Assert.All(earth.animation.Cast<AnimationState>(), s => Assert.Equal(1f, s.speed));
    }
}
