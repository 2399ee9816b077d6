/*
 * Runs the built example as a dotnet process in a fresh temporary directory, waits for its
 * render-target line, types Escape at standard input and returns the whole log, so that the
 * command-line options can be checked from what the process prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>Jobs 1 and 2: the example run as a process with options, quit by a key typed at standard input.</summary>
public class StartUpTests
{
    private static string Run(params string[] args)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = Directory.CreateTempSubdirectory().FullName
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
        foreach (string a in args) info.ArgumentList.Add(a);

        var output = new StringBuilder();
        var sceneLoaded = new ManualResetEventSlim();
        using Process process = Process.Start(info);
        process.OutputDataReceived += (sender, e) =>
        {
            // The handler runs on a reader thread, hence the lock; a null line marks the end of
            // output.
            lock (output) output.AppendLine(e.Data);
            if (e.Data != null && e.Data.StartsWith("render target")) sceneLoaded.Set();
        };
        process.BeginOutputReadLine();
        // Sixty seconds is the limit for start-up and loading the scene.
        Assert.True(sceneLoaded.Wait(TimeSpan.FromSeconds(60)), "the scene Game was not loaded");
        process.StandardInput.WriteLine("Escape");
        process.StandardInput.Flush();
        Assert.True(process.WaitForExit(30000), "the example did not quit on Escape");
        // The unbounded WaitForExit also waits for the asynchronous output handlers to finish.
        process.WaitForExit();
        lock (output) return output.ToString();
    }

    [Fact]
    public void OptionsAreAppliedTheKeyIsMaskedAndTrialStaysOn()
    {
        // The /p value must appear only in masked form.
        string log = Run("/r:800x600", "/v:off", "/j:off", "/q:x", "/u:someone", "/p:AAAA-BBBB-CCCC-DDDD");

        Assert.Contains("/p:***", log);
        Assert.DoesNotContain("AAAA-BBBB", log);
        Assert.Contains("failed to determine quality; defaulting to Good;", log);
        Assert.Contains("running in trial mode", log);
        Assert.Contains("render target has been created with resolution 800 x 600", log);
    }

    [Fact]
    public void BadValuesFallBackWithWarnings()
    {
        // The value 1280 has no height part, so the height keeps the desktop's 1080.
        string log = Run("/r:widexhigh", "/r:1280", "/a:loud", "/m:first", "/u:someone");

        Assert.Contains("failed to determine horizontal resolution component", log);
        Assert.Contains("failed to determine vertical resolution component", log);
        Assert.Contains("render target has been created with resolution 1280 x 1080", log);
        Assert.Contains("failed to determine sound volume; defaulting to 50%;", log);
        Assert.Contains("failed to determine movie index; selecting randomly;", log);
        Assert.Contains("running in trial mode", log);
    }
}
