/*
 * Builds a tagged camera and one atmosphere object, moves the camera and runs frames, then checks
 * which of the two materials the renderer holds, the scattering uniforms written to it, the values
 * copied between the pair and the optical-depth texture they share.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10 to 12: the atmosphere's scripts on one object as a scene holds them.</summary>
public class AtmosphereTests : EngineTest
{
    private readonly Material _fromSpace = GameScene.AtmosphereMaterial("AtmosphereFromSpace");
    private readonly Material _fromWithin = GameScene.AtmosphereMaterial("AtmosphereFromWithin");
    private readonly GameObject _camera;
    private readonly GameObject _atmosphere;

    public AtmosphereTests()
    {
        _camera = Scene("Main Camera", go => go.AddComponent<Camera>(), "MainCamera");
        _atmosphere = Scene("Atmosphere", go => GameScene.AddAtmosphere(go, _fromSpace, _fromWithin));
    }

    private Material Used { get { return _atmosphere.renderer.sharedMaterial; } }

    [Fact]
    public void MaterialIsChosenByCameraDistanceWithItsScatteringUniforms()
    {
        // At 30 units from the origin the camera is outside the outer radius of 6.8, so the
        // from-space material is expected, with a camera height squared of 30 * 30 = 900.
        _camera.transform.position = new Vector3(0f, 0f, -30f);
        Frames(1);
        Assert.Same(_fromSpace, Used);
        Assert.Equal(900f, Used.GetFloat("fCameraHeight2"), 3);
        Assert.Equal(6.374f * 6.374f, Used.GetFloat("fInnerRadius2"), 4);
        Assert.Equal(6.8f * 6.8f, Used.GetFloat("fOuterRadius2"), 4);
        // fScale is expected as 1 / (6.8 - 6.374) = 1 / 0.426, about 2.35.
        Assert.Equal(1f / (6.8f - 6.374f), Used.GetFloat("fScale"), 3);
        Vector4 invWaveLength = Used.GetVector("v3InvWaveLength");
        Assert.Equal(1f / Mathf.Pow(0.65f, 4f), invWaveLength.x, 4);
        Assert.Equal(1f / Mathf.Pow(0.475f, 4f), invWaveLength.z, 4);
        Vector4 constPart = Used.GetVector("v3tPPcaConstPart");
        Assert.Equal(invWaveLength.y * 0.0025f * 4f * Mathf.PI + 0.001f * 4f * Mathf.PI, constPart.y, 5);
        Assert.Equal(0f, constPart.w);

        // Height 6.5 lies between the radii 6.374 and 6.8, which must switch the renderer to the
        // from-within material on the next frame.
        _camera.transform.position = new Vector3(0f, 6.5f, 0f);
        Frames(1);
        Assert.Same(_fromWithin, Used);
    }

    [Fact]
    public void ScatteringValuesOfTheUsedMaterialReachItsPeer()
    {
        _camera.transform.position = new Vector3(0f, 6.5f, 0f);
        // Values set on the material in use must appear on its peer after one frame.
        _fromWithin.SetFloat("fKr", 0.004f);
        _fromWithin.SetFloat("greenWaveLength", 0.55f);
        Frames(1);

        Assert.Equal(0.004f, _fromSpace.GetFloat("fKr"));
        Assert.Equal(0.55f, _fromSpace.GetFloat("greenWaveLength"));
    }

    [Fact]
    public void OpticalDepthTextureIsComputedSharedAndRebuiltOnlyOnChange()
    {
        string png = Path.Combine(Directory.GetParent(Application.dataPath).FullName, "OpticalDepthTexture.png");
        File.Delete(png);
        _camera.transform.position = new Vector3(0f, 6.5f, 0f);
        // Two frames run but only one update line may be logged, so the texture is built once and
        // not rebuilt while nothing changes.
        string log = Console(() => Frames(2));

        var texture = (Texture2D)_fromSpace.GetTexture("odtex");
        Assert.Same(texture, _fromWithin.GetTexture("odtex"));
        Color[] pixels = texture.GetPixels();
        // The texture is 1024 x 1024 and stored row by row, so index 1023 * 1024 is the first
        // pixel of the last row and index 1023 the last pixel of the first row.
        Color bottomUp = pixels[0], topUp = pixels[1023 * 1024];
        Assert.Equal(1f, bottomUp.r, 5);
        Assert.Equal(Mathf.Pow((float)System.Math.E, -1f / 0.25f), topUp.r, 4);
        Assert.Equal(0.25f * (1f - topUp.r), bottomUp.g, 3);
        Assert.True(bottomUp.g > pixels[512 * 1024].g && pixels[512 * 1024].g > topUp.g);
        Assert.Equal(0f, topUp.g, 5);
        Assert.True(pixels[1023].g > 1000f);
        Assert.Equal((0f, 1f), (bottomUp.b, bottomUp.a));
        byte[] bytes = File.ReadAllBytes(png);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes.Take(4));
        // A PNG's IHDR width and height are big-endian integers at offsets 16 and 20, and 0, 0, 4,
        // 0 is 1024.
        Assert.Equal(new byte[] { 0, 0, 4, 0, 0, 0, 4, 0 }, bytes.Skip(16).Take(8));
        Assert.Single(log.Split('\n'), line => line == "Updating Optical Depth Texture");

        // The same texture object must be refilled: its last row's red goes from e^-4, about
        // 0.018, to e^-2, about 0.135.
        _fromWithin.SetFloat("fScaleDepth", 0.5f);
        log = Console(() => Frames(1));
        Assert.Contains("Updating Optical Depth Texture", log);
        Assert.Equal(0.5f, _fromSpace.GetFloat("fScaleDepth"));
        Assert.Equal(Mathf.Pow((float)System.Math.E, -1f / 0.5f), texture.GetPixels()[1023 * 1024].r, 4);

        OpticalDepthCalculator calculator = _atmosphere.GetComponent<OpticalDepthCalculator>();
        calculator.enabled = false;
        calculator.enabled = true;
        calculator._numSampleSpheres = 50;
        Assert.Contains("Updating Optical Depth Texture", Console(() => Frames(1)));
    }
}
