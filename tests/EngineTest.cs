using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is global: tests run one at a time, each from an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    protected EngineTest()
    {
        Player.Reset();
        StartUp.options = new Options();
    }

    protected static void Frames(int count, float deltaTime = 1f / 60)
    {
        for (int i = 0; i < count; ++i) Player.Frame(deltaTime);
    }

    /// <summary>Adds the scripts to an inactive object, lets setup set their fields, then activates it, as a scene would.</summary>
    protected static GameObject Scene(string name, Action<GameObject> setup, string tag = null)
    {
        var go = new GameObject(name) { tag = tag, active = false };
        setup(go);
        go.active = true;
        return go;
    }

    protected static GameObject WithMaterial(string name, GameObject parent = null)
    {
        return GameScene.WithRenderer(GameScene.Create(name, parent, Vector3.zero));
    }

    /// <summary>What the action writes to the console.</summary>
    protected static string Console(Action action)
    {
        TextWriter old = System.Console.Out;
        var writer = new StringWriter();
        System.Console.SetOut(writer);
        try { action(); }
        finally { System.Console.SetOut(old); }
        return writer.ToString();
    }
}
