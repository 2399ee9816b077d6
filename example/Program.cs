// The start: plays the engine player's part. It registers the scene "Game", loads the start scene
// (an object with StartUp) and runs the frame loop until Application.Quit. Standard input stands in
// for the keyboard and mouse: a KeyCode name is a key press, "mouse" a click, "pause" the window
// losing focus.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Player.RegisterScene("Game", GameScene.Build);
        Player.LoadScene(() => new GameObject("StartUp").AddComponent<StartUp>());
        new Thread(ReadInput) { IsBackground = true }.Start();
        Player.Run();
    }

    private static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "pause")
                Player.Post(() => Player.Pause(true));
            else if (line == "mouse")
                Player.Post(() => Player.SendEvent(new Event { type = EventType.MouseDown }));
            else if (Enum.TryParse(line, out KeyCode key))
                Player.Post(() => Player.SendEvent(new Event { type = EventType.KeyDown, keyCode = key }));
            else
                Console.WriteLine("unknown input: " + line);
        }
    }
}
