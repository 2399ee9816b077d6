// The scene "Game", built in code as a scene file would hold it: each script on the object it
// expects, with the material values that its scripts read. Textures are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
    /// <summary>
    /// Shared by the main camera's flare source, the SunLight object and the Sun billboard, so
    /// changing it here moves all three together.
    /// </summary>
    public static readonly Vector3 SunPosition = new Vector3(300f, 150f, 500f);
    /// <summary>
    /// Used for both the Moon and its MoonSurface child, because Create sets each position directly
    /// and parenting does not shift it.
    /// </summary>
    public static readonly Vector3 MoonPosition = new Vector3(-350f, 0f, 0f);
    public const string FindOutMoreURL = "https://example.com/";

    /// <summary>
    /// Parallel to ClipLengths: AddClips reads both at the same index, so they must stay in the
    /// same order, and a shorter ClipLengths throws IndexOutOfRangeException.
    /// </summary>
    private static readonly string[] ClipNames = { "FlyAround", "Greenland", "Moon2" };
    private static readonly float[] ClipLengths = { 4f, 3f, 3f };

    public static void Build()
    {
        // Camera.main matches this MainCamera tag, so the skybox camera below, which is left
        // untagged, is never returned as the main camera.
        GameObject mainCamera = Create("Main Camera", null, new Vector3(0f, 0f, -30f), "MainCamera");
        mainCamera.AddComponent<Camera>();
        AddClips(mainCamera);
        mainCamera.AddComponent<AudioSource>();
        mainCamera.AddComponent<Tonemapping>();
        mainCamera.AddComponent<CameraPlayback>();
        mainCamera.AddComponent<QualityLevelSelector>();
        LensFlaresEffect flares = mainCamera.AddComponent<LensFlaresEffect>();
        flares.lightSourcePosition = SunPosition;
        // Makes twelve flare materials, Flare0 through Flare11, each with its own placeholder
        // texture; the list order is the index order.
        for (int i = 0; i < 12; ++i) flares.materials.Add(TexturedMaterial("Flare" + i));
        mainCamera.AddComponent<ScreenSaverBehavior>().findOutMoreURL = FindOutMoreURL;
        mainCamera.AddComponent<SkyboxBackground>();

        GameObject fps = Create("FPS", null, Vector3.zero);
        fps.AddComponent<GUIText>();
        fps.AddComponent<HUDFPS>();

        GameObject earth = Create("Earth", null, Vector3.zero, "Earth");
        AddClips(earth);
        earth.AddComponent<EarthPlaybackControl>();
        earth.AddComponent<EarthSurfaceMaterialSynchronizer>();
        earth.AddComponent<AnisotropySelector>();
        // Makes four child patches, each with its own renderer and a material named after the
        // patch.
        foreach (string patch in new[] { "Earth_NPatch10", "Earth_NPatch11", "Earth_SPatch10", "Earth_SPatch11" })
            WithRenderer(Create(patch, earth, Vector3.zero));

        GameObject moon = Create("Moon", null, MoonPosition, "Moon");
        AddClips(moon);
        HDRMaterialSynchronizer moonHDR = moon.AddComponent<HDRMaterialSynchronizer>();
        // MoonSurface is a child of the Moon and is also added to the synchronizer's _children
        // list.
        moonHDR._children.Add(WithRenderer(Create("MoonSurface", moon, MoonPosition)));

        AddClips(Create("SunLight", null, SunPosition, "SunLight"));

        // Both atmosphere materials get identical float values and differ only in name.
        AddAtmosphere(Create("Atmosphere", null, Vector3.zero),
                      AtmosphereMaterial("AtmosphereFromSpace"), AtmosphereMaterial("AtmosphereFromWithin"));

        GameObject clouds = Create("Clouds", null, Vector3.zero);
        clouds.AddComponent<CloudMaterialPropSynchronizer>();
        // i runs from 1 to 4, so this makes eight children: NH1 to NH4 and SH1 to SH4.
        for (int i = 1; i <= 4; ++i)
        {
            WithRenderer(Create("NH" + i, clouds, Vector3.zero));
            WithRenderer(Create("SH" + i, clouds, Vector3.zero));
        }

        // Starts at the main camera's position, (0, 0, -30), which is read after the main camera
        // has been placed.
        GameObject skybox = Create("Skybox Camera", null, mainCamera.transform.position);
        skybox.AddComponent<Camera>();
        skybox.AddComponent<DynamicRTTarget>();
        skybox.AddComponent<SkyboxSynchronizer>().myCamera = mainCamera.GetComponent<Camera>();

        Create("Sun", null, SunPosition).AddComponent<CameraFacingBillboard>();

        GameObject notice = WithRenderer(Create("TrialNotice", null, Vector3.zero));
        // The TrialOnly script is pointed at its own object.
        notice.AddComponent<TrialOnly>().target = notice;

        GameObject stars = Create("Stars", null, Vector3.zero);
        SynchMaterialProps starProps = stars.AddComponent<SynchMaterialProps>();
        starProps._children.Add(WithRenderer(Create("StarsNorth", stars, Vector3.zero)));
        starProps._children.Add(WithRenderer(Create("StarsSouth", stars, Vector3.zero)));
    }

    /// <summary>The atmosphere's renderer and scripts, seen from space first.</summary>
    public static void AddAtmosphere(GameObject atmosphere, Material fromSpace, Material fromWithin)
    {
        // The renderer and both scripts receive the same two Material objects. In the Renderer
        // shown, a later read of renderer.material swaps in a copy, and from then on the renderer
        // no longer shares fromSpace with the scripts.
        atmosphere.AddComponent<Renderer>().sharedMaterial = fromSpace;
        MaterialChooser chooser = atmosphere.AddComponent<MaterialChooser>();
        chooser.atmosphereFromSpace = fromSpace;
        chooser.atmosphereFromWithin = fromWithin;
        atmosphere.AddComponent<OpticalDepthCalculator>();
        AtmosphereMaterialSynchronizer peers = atmosphere.AddComponent<AtmosphereMaterialSynchronizer>();
        peers.atmosphereFromSpace = fromSpace;
        peers.atmosphereFromWithin = fromWithin;
    }

    /// <summary>
    /// Each call makes a root-level object unless a parent is given. The position is set before
    /// parenting, and the GameObject constructor adds the object to the player's scene.
    /// </summary>
    public static GameObject Create(string name, GameObject parent, Vector3 position, string tag = null)
    {
        // Without a tag argument the tag stays null, so FindWithTag never finds such an object by
        // a non-null tag.
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    private static void AddClips(GameObject go)
    {
        // Each call makes new clips and states, so no two objects share animation state. The
        // result is three clips lasting 4, 3 and 3 seconds.
        Animation animation = go.AddComponent<Animation>();
        for (int i = 0; i < ClipNames.Length; ++i)
            animation.AddClip(new AnimationClip { name = ClipNames[i], length = ClipLengths[i] }, ClipNames[i]);
    }

    /// <summary>Gives the object a renderer with a material of its own name and a blank texture.</summary>
    public static GameObject WithRenderer(GameObject go)
    {
        // Each call makes a fresh material, so no two renderers built here share one.
        go.AddComponent<Renderer>().sharedMaterial = TexturedMaterial(go.name);
        return go;
    }

    private static Material TexturedMaterial(string name)
    {
        // The 1x1 texture takes the material's name as well.
        return new Material { name = name, mainTexture = new Texture2D(1, 1) { name = name } };
    }

    /// <summary>
    /// Each call returns a new material holding twelve named floats; any other float property reads
    /// 0 from the Material shown.
    /// </summary>
    public static Material AtmosphereMaterial(string name)
    {
        var material = new Material { name = name };
        var values = new Dictionary<string, float>
        {
            { "fInnerRadius", 6.374f }, { "fOuterRadius", 6.8f }, { "fScaleDepth", 0.25f },
            { "fKr", 0.0025f }, { "fKm", 0.001f }, { "fESun", 20f }, { "g", -0.95f }, { "r", 1f },
            { "redWaveLength", 0.65f }, { "greenWaveLength", 0.57f }, { "blueWaveLength", 0.475f },
            { "waveLengthFactor", 4f }
        };
        // Each key is set by its own SetFloat call, so the dictionary's enumeration order does not
        // matter.
        foreach (KeyValuePair<string, float> v in values) material.SetFloat(v.Key, v.Value);
        return material;
    }
}
