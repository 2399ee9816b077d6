/*
 * Loads the full Game scene with options set on StartUp.options just before LoadScene, drives
 * frames with fixed time steps, and checks the fly-through's clip order, the tone mapper against
 * the quality level, the benchmark log, the frame-rate text and that input ends Player.Run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 3, 4, 7 and 8 through the example's scene "Game".</summary>
public class GameSceneTests : EngineTest
{
    private static string Playing(Animation animation)
    {
        // Single throws unless exactly one state is enabled, so a gap or an overlap between clips
        // fails the test.
        return animation.Cast<AnimationState>().Single(s => s.enabled).name;
    }

    [Fact]
    public void TrialFlyThroughPlaysTheThreeClipsInTurnWithEarthInStep()
    {
        StartUp.options.enableSoundFX = true;
        StartUp.options.soundVolume = 0.3f;
        StartUp.options.autoQuality = false;
        Player.LoadScene(GameScene.Build);
        Animation camera = Camera.main.animation;
        Animation earth = GameObject.FindWithTag("Earth").animation;

        var seen = new System.Collections.Generic.List<string>();
        // 120 frames of 0.1 s make 12 seconds of play; a name is recorded only when it differs
        // from the last one, which gives the order in which the clips start.
        for (int i = 0; i < 120; ++i)
        {
            Player.Frame(0.1f);
            Assert.Equal(Playing(camera), Playing(earth));
            if (seen.Count == 0 || seen[seen.Count - 1] != Playing(camera)) seen.Add(Playing(camera));
        }

        Assert.Equal(new[] { "FlyAround", "Greenland", "Moon2", "FlyAround" }, seen);
        Assert.True(camera.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.3f, camera.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void ToneMapperFollowsTheQualityLevel()
    {
        StartUp.options.autoQuality = false;
        Player.LoadScene(GameScene.Build);
        Tonemapping tonemapper = Camera.main.GetComponent<Tonemapping>();

        // No level was set, so the level is the reset value of 5, the highest.
        Frames(1);
        Assert.Equal(Tonemapping.TonemapperType.AdaptiveReinhard, tonemapper.type);
        QualitySettings.SetQualityLevel(1);
        Frames(1);
        Assert.Equal(Tonemapping.TonemapperType.SimpleReinhard, tonemapper.type);
        Assert.False(Camera.main.audio.enabled);
    }

    [Fact]
    public void BenchmarkModeLogsFramesPerSecondAndQuits()
    {
        string log = Path.Combine(Directory.GetParent(Application.dataPath).FullName, "PerformanceLog_0.log");
        File.Delete(log);
        // The flag is set inside the build action, so it is in place before LoadScene calls Awake
        // on the new scene.
        Player.LoadScene(() =>
        {
            GameScene.Build();
            GameObject.Find("Main Camera").GetComponent<CameraPlayback>()._benchmarkMode = true;
        });

        // At 0.25 s a frame there are 4 frames per simulated second; the limit of 30 frames ends
        // the loop if quit never comes.
        for (int i = 0; i < 30 && !Player.quit; ++i) Player.Frame(0.25f);

        Assert.True(Player.quit);
        Assert.Equal(new[] { "second\tfps", "1\t4", "2\t4", "3\t4", "4\t4" }, File.ReadAllLines(log));
    }

    [Fact]
    public void FrameRateIsShownAndColouredByRateOnlyWithTheOption()
    {
        StartUp.options.displayFrameRate = true;
        Player.LoadScene(GameScene.Build);
        GUIText text = GameObject.Find("FPS").GetComponent<GUIText>();

        // Each run of frames is long enough for the shown rate to settle, at 60, then 20, then 5
        // FPS.
        Frames(40, 1f / 60);
        Assert.Equal("60.00 FPS", text.text);
        Assert.Equal(Color.green, text.material.color);
        Frames(20, 1f / 20);
        Assert.Equal(Color.yellow, text.material.color);
        Frames(5, 1f / 5);
        Assert.Equal("5.00 FPS", text.text);
        Assert.Equal(Color.red, text.material.color);

        Player.Reset();
        StartUp.options.displayFrameRate = false;
        Player.LoadScene(GameScene.Build);
        Frames(40);
        Assert.False(GameObject.Find("FPS").GetComponent<GUIText>().enabled);
    }

    [Theory]
    [InlineData("mouse")]
    [InlineData("Escape")]
    [InlineData("pause")]
    public void AClickAKeyOrAPauseEndsTheLoop(string input)
    {
        // One frame runs Start first; the posted input is handled at the start of Run's first
        // frame, and Run returns only once quit is set.
        Player.LoadScene(GameScene.Build);
        Frames(1);
        if (input == "pause")
            Player.Post(() => Player.Pause(true));
        else
            Player.Post(() => Player.SendEvent(input == "mouse"
                ? new UnityEngine.Event { type = EventType.MouseDown }
                : new UnityEngine.Event { type = EventType.KeyDown, keyCode = KeyCode.Escape }));

        Player.Run();

        Assert.True(Player.quit);
    }
}
