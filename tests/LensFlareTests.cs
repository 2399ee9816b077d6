/*
 * Places a tagged camera at z = -30 with a flare effect that holds twelve materials, then checks
 * the quads drawn into GL.quads, both when the sun is in view and when it is hidden or the shader
 * LOD is too low. The sun's blockage by the planet and the sphere-ray intersection are called
 * directly, with positions whose chord lengths can be worked out by hand.
 */
using System.Linq;
using AssemblyCSharp;
using SeltaNex.Geometry;
using UnityEngine;
using Xunit;

/// <summary>Job 13: lens flares, and the sun's blockage by a planet that they rest on.</summary>
public class LensFlareTests : EngineTest
{
    private static readonly Vector3 CameraPosition = new Vector3(0f, 0f, -30f);
    private readonly GameObject _camera;
    private readonly LensFlaresEffect _flares;

    public LensFlareTests()
    {
        Shader.globalMaximumLOD = 600;
        LensFlaresEffect flares = null;
        _camera = Scene("Main Camera", go =>
        {
            go.AddComponent<Camera>();
            flares = go.AddComponent<LensFlaresEffect>();
            // One material per flare; indices 0, 10 and 11 are read back below.
            for (int i = 0; i < 12; ++i) flares.materials.Add(new Material());
        }, "MainCamera");
        _camera.transform.position = CameraPosition;
        _flares = flares;
    }

    private static Camera CameraAt(Vector3 position)
    {
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        camera.transform.position = position;
        return camera;
    }

    [Fact]
    public void TwelveFlaresAreDrawnAlongTheSunVector()
    {
        _flares.lightSourcePosition = CameraPosition + new Vector3(200f, 100f, 500f);
        Frames(1);

        float f = 1f / Mathf.Sqrt(1f / 3f); // cot(30 degrees)
        // The offset (200, 100, 500) projects to x = -(1.732 / 1.778) * 0.4, about -0.390, and y =
        // 1.732 * 0.2, about 0.346.
        var sunVector = new Vector2(-f / (1920f / 1080f) * 200f / 500f, f * 100f / 500f);
        Assert.Equal(12, GL.quads.Count);
        for (int i = 0; i < 12; ++i)
        {
            // A quad's centre is the mean of its four corners.
            Vector3 centre = GL.quads[i].Aggregate(Vector3.zero, (sum, v) => sum + v) / 4f;
            Assert.Equal(sunVector.x * _flares.parameters[i], centre.x, 4);
            Assert.Equal(sunVector.y * _flares.parameters[i], centre.y, 4);
        }
        Vector4 v10 = _flares.materials[10].GetVector("sunVector"), v11 = _flares.materials[11].GetVector("sunVector");
        Assert.Equal((sunVector.x, sunVector.y), (v10.x, v10.y), new Tolerance());
        Assert.Equal((-sunVector.x, -sunVector.y), (v11.x, v11.y), new Tolerance());
        Assert.Equal(1f, _flares.materials[0].GetFloat("transparencyFactor"), 4);
    }

    private class Tolerance : System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) { return Mathf.Abs(a.Item1 - b.Item1) < 1e-4f && Mathf.Abs(a.Item2 - b.Item2) < 1e-4f; }
        public int GetHashCode((float, float) a) { return 0; }
    }

    [Theory]
    [InlineData(0f, 0f, -500f, 600)] // behind the camera
    [InlineData(500f, 0f, 100f, 600)] // off screen
    [InlineData(0f, 0f, 500f, 600)] // behind the Earth
    [InlineData(200f, 100f, 500f, 500)] // shader LOD below 600
    public void NoFlaresWhenTheSunCannotBeSeenOrTheLODIsLow(float x, float y, float z, int lod)
    {
        Shader.globalMaximumLOD = lod;
        // The rows put the sun behind the camera, far to the side, behind the planet at the
        // origin, or in view with an LOD of 500.
        _flares.lightSourcePosition = CameraPosition + new Vector3(x, y, z);
        Frames(1);
        Assert.Empty(GL.quads);
    }

    [Fact]
    public void MissingMaterialsAreReported()
    {
        _flares.materials.Clear();
        Assert.Contains("Error: Please assign flare materials in the inspector", Console(() => Frames(1)));
    }

    [Fact]
    public void BlockageDependsOnHowMuchAtmosphereTheSunlightCrosses()
    {
        // The longest path through the shell grazes the inner sphere: 2 * sqrt(46.24 - 40.63),
        // about 4.738.
        float max = 2f * Mathf.Sqrt(6.8f * 6.8f - 6.374f * 6.374f);
        Camera outside = CameraAt(new Vector3(0f, 0f, -30f));
        float Blockage(Camera camera, Vector3 sun) => new SunAttenuationCalculator(sun, camera, Vector3.zero, 6.8f, 6.374f).CalcPlanetBlockageFactor();

        // A factor of 1 means unblocked and 0 means fully blocked.
        Assert.Equal(1f, Blockage(outside, new Vector3(0f, 100f, -30f))); // misses
        Assert.Equal(1f, Blockage(outside, new Vector3(0f, 0f, -500f))); // planet behind the camera
        Assert.Equal(0f, Blockage(outside, new Vector3(0f, 0f, 500f))); // through the middle
        // A ray 6.6 from the centre crosses only the shell, along 2 * sqrt(46.24 - 43.56), about
        // 3.274, which gives 1 - 3.274 / 4.738, about 0.309.
        float chord = 2f * Mathf.Sqrt(6.8f * 6.8f - 6.6f * 6.6f); // passes 6.6 from the centre
        Assert.Equal(1f - chord / max, Blockage(CameraAt(new Vector3(0f, 6.6f, -30f)), new Vector3(0f, 6.6f, 500f)), 4);
        // From inside the shell at 6.5, looking sideways, only the half chord sqrt(46.24 - 42.25),
        // about 1.997, lies ahead, which gives about 0.578.
        Assert.Equal(1f - Mathf.Sqrt(6.8f * 6.8f - 6.5f * 6.5f) / max, Blockage(CameraAt(new Vector3(0f, 0f, -6.5f)), new Vector3(500f, 0f, -6.5f)), 4);
    }

    [Fact]
    public void SphereIntersectionGivesPointsWithTheirRayParameters()
    {
        var sphere = new Sphere(new Vector3(0f, 0f, 10f), 2f);
        Vector4 p1 = new Vector4(), p2 = new Vector4();

        // The expected points are t times (0, 0, 2), so 4 * 2 = 8 and 6 * 2 = 12, with t in the
        // fourth component.
        Assert.Equal(2, sphere.Intersection(new SeltaNex.Geometry.Ray(new Vector3(0f, 0f, 2f)), ref p1, ref p2));
        Assert.Equal((0f, 8f, 4f), (p1.x, p1.z, p1.w));
        Assert.Equal((0f, 12f, 6f), (p2.x, p2.z, p2.w));

        // At x = 2 the ray grazes the radius-2 sphere at t = 10; at x = 3 it misses.
        Assert.Equal(1, sphere.Intersection(new SeltaNex.Geometry.Ray(new Vector3(2f, 0f, 0f), new Vector3(0f, 0f, 1f)), ref p1, ref p2));
        Assert.Equal((2f, 10f, 10f), (p1.x, p1.z, p1.w));

        Assert.Equal(0, sphere.Intersection(new SeltaNex.Geometry.Ray(new Vector3(3f, 0f, 0f), new Vector3(0f, 0f, 1f)), ref p1, ref p2));
    }
}
