// The engine's part of the game and no more: it builds the game's scenes in code, in place of the
// editor's scene files, and plays them frame by frame on input read from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    const int PlatformLayer = 8;

    public static void Main()
    {
        // Register must come first: LoadLevel only records the index, and the scene list is read
        // when the first Application.Frame runs inside the first Step.
        Register();
        Application.LoadLevel(0);
        string line;
        // Quit is checked only between input lines, so every frame of the current line still runs
        // after a mid-line Quit; end of input also ends the loop.
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            Step(line);
        }
    }

    public static void Register()
    {
        // Cleared first so that registering again, as each test load does, adds no duplicates;
        // position is the level index: Title 0, Level 1, End 2.
        Application.scenes.Clear();
        Application.scenes.AddRange(new Action[] { Title, Level, End });
    }

    // One line of input: a number of frames, then the buttons held for them.
    public static void Step(string line)
    {
        // For "30 Left Jump", Left and Jump are held for 30 frames, and buttons not named are
        // released because the set is replaced. An empty line or a non-numeric count throws, and a
        // count of zero or less plays no frames but still prints.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Input.held = new HashSet<string>(words.Skip(1));
        for (int i = int.Parse(words[0]); i > 0; --i)
        {
            Application.Frame();
        }
        var status = $"{Time.time:F2}s level {Application.loadedLevel}";
        var player = Object.FindObjectOfType<Player>();
        if (player != null)
        {
            // Expects a camera and a SpriteRenderer whenever a Player exists; in Level the Flash
            // is the one SpriteRenderer added.
            status += $" player {player.transform.position} camera {Object.FindObjectOfType<CameraControl>().transform.position}"
                + $" flash {Object.FindObjectOfType<SpriteRenderer>().color.a:F2}";
        }
        Console.WriteLine(status);
    }

    static void Title()
    {
        // The Animator event sends StartGame to the title's scripts 1 s, or 50 frames, after its
        // FadeOut state starts.
        Make("Title", 0, 0).AddComponent<TitleScreen>().gameObject.AddComponent<Animator>().events["FadeOut"] = "StartGame";
    }

    static void Level()
    {
        var camera = Make("Camera", 0, 0);
        camera.AddComponent<CameraControl>();
        camera.AddComponent<audiolistened>();
        Make("Flash", 0, 0).AddComponent<SpriteRenderer>().transform.parent = camera.transform;

        var player = Make("Player", 0, -2).AddComponent<Player>();
        player.gameObject.AddComponent<Rigidbody2D>();
        Box(player.gameObject, 1, 2.3f, false);
        player.gameObject.AddComponent<Animator>();
        player.gameObject.AddComponent<AudioSource>();
        player.LandSound = new AudioClip { name = "LandSound" };
        player.JumpSound = new AudioClip { name = "JumpSound" };
        player.PortalSound = new AudioClip { name = "PortalSound" };
        // Bit 8 of the mask, 1 << 8 = 256, matches the layer MakePlatform gives each platform.
        player.JumpLayers = 1 << PlatformLayer;
        MakePlatform("Floor", 0, -1.5f, 30, false);
        // A 1 by 1 trigger box centred at y -0.5, so it spans -1 to 0 and rests on the floor's top
        // at -1.5 + 0.5 = -1.
        MakePlatform("Spikes", -4, -.5f, 1, true).Kill = true;

        var portal = Make("Portal", 4, 0);
        var flip = portal.AddComponent<FlipGravity>();
        portal.AddComponent<Portal>();
        Box(portal, 1, 2, true);
        flip.EnterEffect = Effect("EnterEffect", 1);
        flip.ExitEffect = Effect("ExitEffect", 0);

        // Upside down, so it comes down into place.
        MakePlatform("Ceiling", 8, 22.5f, 14, false).transform.rotation = new Quaternion { z = 1 };
        // The goal is 2 tall and spans y 20 to 22, just under the ceiling's lower face at 22.5 -
        // 0.5 = 22.
        var goal = Make("Goal", 10, 21);
        goal.AddComponent<Goal>();
        goal.AddComponent<Animator>();
        goal.AddComponent<AudioSource>().clip = new AudioClip { name = "GoalSound" };
        Box(goal, 1, 2, true);

        var water = Make("Water", 0, -6);
        water.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[4] };
        var wave = water.AddComponent<WavePlane>();
        wave.waveAmplitudeY = .001f;
        wave.moveVertices = new[] { 2, 3 };
    }

    static void End()
    {
        Make("End", 0, 0).AddComponent<EndScreen>();
    }

    static GameObject Make(string name, float x, float y)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    static void Box(GameObject gameObject, float width, float height, bool trigger)
    {
        var box = gameObject.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    static Platform MakePlatform(string name, float x, float y, float width, bool trigger)
    {
        var platform = Make(name, x, y);
        platform.layer = PlatformLayer;
        Box(platform, width, 1, trigger);
        return platform.AddComponent<Platform>();
    }

    // A particle effect prefab, kept out of the scene: the exit one ends with its animation.
    static Transform Effect(string name, float destroyIn)
    {
        // As a prefab it is never put in the scene list, so it is not started, updated or found by
        // FindObjectsOfType; only its Instantiate copies are.
        var effect = new GameObject(name, true);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<Renderer>();
        effect.AddComponent<ParticleFix>();
        effect.AddComponent<Kill>().DestroyIn = destroyIn;
        // A destroyIn of 0 marks the exit effect: each copy plays Burst on its first frame, and
        // its scripts get AnimDestroy 50 frames (1 s) later.
        if (destroyIn == 0)
        {
            var animator = effect.AddComponent<Animator>();
            animator.entry = "Burst";
            animator.events["Burst"] = "AnimDestroy";
        }
        return effect.transform;
    }
}
